/*
 * Logs this object's world position from the inspector context menu.
 */
using UnityEngine;

public class ShowWorldPos : MonoBehaviour
{

    [ContextMenu("show")]
    public void Show()
    {
        Debug.Log(transform.position);
    }
}
