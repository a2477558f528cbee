/*
 * Each frame maps a stored position and size from the reference parentSize onto the parent
 * RectTransform's current rect, so the element keeps its proportions when the parent resizes.
 */
using UnityEngine;

/// <summary>
/// 使用图集时ui的位置与尺寸调整脚本
/// </summary>
public class ScalePosSize : MonoBehaviour
{
    public Vector2 pos;
    public Vector2 size;
    public Vector2 parentSize;
    private RectTransform myRect;

    private RectTransform parentRect
    {
        get
        {
            return (RectTransform)myRect.parent;
        }
    }

    // Use this for initialization
    void Start()
    {
        myRect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        var rect = parentRect.rect;
        var parentsz = rect.size;
        // E.g. pos.x 100 with reference width 200 and a parent 400 wide gives local x 200.
        var localPos = new Vector3(pos.x * parentsz.x / parentSize.x, pos.y * parentsz.y / parentSize.y, 0);
        var ping = new Vector2(size.x * parentsz.x / parentSize.x, size.y * parentsz.y / parentSize.y);
        myRect.localPosition = localPos;
        myRect.sizeDelta = ping;
    }
}
