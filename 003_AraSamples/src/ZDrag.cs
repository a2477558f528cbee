/*
 * Lets a UI element be dragged by the pointer and reports a press-and-release with no drag as a
 * click. On press it stores the offset between the element and the pointer in the parent's local
 * space. Each drag event reapplies that offset, and release raises OnClick only if no drag came
 * between.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class ZDrag : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    int status;//0为点击 1为滑动
    Vector2 offset;
  
    public void OnPointerDown(PointerEventData eventData)
    {
        status = 0;
        RectTransform p = GetComponent<RectTransform>();
        offset = (Vector2)p.localPosition - p.Screen2UILocalPosition(eventData.position); 
    }

    public void OnDrag(PointerEventData eventData)
    {
        status = 1;
        RectTransform p = GetComponent<RectTransform>();
        p.localPosition = p.Screen2UILocalPosition(eventData.position) + offset; 
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Any drag event sets status to 1, so only a press with no movement reaches the click.
        if (status == 0)
        {
            if (OnClick != null)
            {
                OnClick(this, eventData.position);
            }
        }
    }

    public event CzfEvent<ZDrag, Vector2> OnClick;
}
