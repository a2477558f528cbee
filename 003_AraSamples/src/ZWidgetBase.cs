/*
 * Base for canvas widgets: mutex widgets share a single static current slot, so opening one closes
 * the previously open one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 遮罩拦截UI点击事件 场景UI 单例
/// </summary>
[RequireComponent(typeof(GraphicRaycaster))]
[RequireComponent(typeof(Canvas))]
public class ZWidgetBase : MonoBehaviour
{
    /// <summary>
    /// 当前唯一显示的UI
    /// </summary>
    public static ZWidgetBase current;
    /// <summary>
    /// Subclasses that set this false open alongside others without touching current.
    /// </summary>
    protected bool isMutex = true;

    public virtual void Open()
    {
        if (isMutex)
        {
            if (current != null)
            {
                current.Close();
            }

            current = this;
        }
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        // Only clears current if this is the active widget; the object is deactivated regardless.
        if (current == this)
        {
            current = null;
        }
        gameObject.SetActive(false);
    }
}
