/*
 * Editor-usable component that passes its own RectTransform and four padding values to
 * TrasformTool, either to apply a size (SetSize, also on the context menu) or to get a size back
 * (GetAutoSize).
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class AutoSize : MonoBehaviour
{

    public float paddingTop;
    public float paddingBottom;
    public float paddingLeft;
    public float paddingRight;

    RectTransform _rectTrans;

    public RectTransform rectTrans
    {
        get
        {
            // Cached on first use; RequireComponent keeps the lookup from failing.
            if (_rectTrans == null)
            {
                _rectTrans = GetComponent<RectTransform>();
            }
            return _rectTrans;
        }
    }

    [ContextMenu("SetSize")]
    public void SetSize()
    {
        TrasformTool.AotuSize(rectTrans, false, paddingLeft, paddingRight, paddingTop, paddingBottom);
    }

    public Vector2 GetAutoSize()
    {
        return TrasformTool.GetAutoSize(rectTrans, false, paddingLeft, paddingRight, paddingTop, paddingBottom);
    }
}
