/*
 * Forwards pointer down, drag and up on this element as StartDrag, Drag and EndDrag, each with the
 * screen position; an event with no subscribers is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class NolmalAttack : MonoBehaviour,IDragHandler,IPointerDownHandler,IPointerUpHandler {
    public event CzfEvent<NolmalAttack, Vector2> StartDrag;
    public event CzfEvent<NolmalAttack, Vector2> Drag;
    public event CzfEvent<NolmalAttack, Vector2> EndDrag;

    public void OnDrag(PointerEventData eventData)
    {
        if (Drag != null)
        {
            Drag(this,eventData.position);
        }
    }

    /// <summary>
    /// Fires on every release, so EndDrag can follow StartDrag with no Drag in between.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if(EndDrag != null)
        {
            EndDrag(this, eventData.position);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (StartDrag != null)
        {
            StartDrag(this, eventData.position);
        }
    }
}
