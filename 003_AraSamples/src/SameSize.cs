/*
 * Every frame copies target's rect size onto this RectTransform through TrasformTool.SetSize.
 * EditorUpdate does the same once from the context menu, and returns early when target or the
 * RectTransform is missing.
 */
using UnityEngine;


[RequireComponent(typeof(RectTransform))]
public class SameSize : MonoBehaviour
{
    public RectTransform target;

    RectTransform myRect;

    void Start()
    {
        myRect = GetComponent<RectTransform>();
    }

    void Update()
    {
        TrasformTool.SetSize(myRect, target.rect.size);
    }

    [ContextMenu("更新大小")]
    public void EditorUpdate()
    {
        if (target == null)
            return;

        var rect = GetComponent<RectTransform>();
        if (rect == null)
            return;

        TrasformTool.SetSize(rect, target.rect.size);
    }
}
