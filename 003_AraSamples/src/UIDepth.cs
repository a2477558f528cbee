/*
 * Work applies order as a sorting order: for UI it forces an override-sorting Canvas on this
 * object, adding one if absent; otherwise it sets the order on every Renderer returned from this
 * object and its children.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 界面深度调整之用的排序脚本
/// </summary>
public class UIDepth : MonoBehaviour
{
    public int order;
    public bool isUI = true;

    public void Work()
    {
        if (isUI)
        {
            var c = GetComponent<Canvas>();
            if (null == c)
            {
                c = gameObject.AddComponent<Canvas>();
            }

            c.overrideSorting = true;
            c.sortingOrder = order;
        }
        else
        {
            var rs = GetComponentsInChildren<Renderer>();
            foreach (var r in rs)
            {
                r.sortingOrder = order;
            }
        }
    }
}
