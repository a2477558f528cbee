/*
 * Lets a UI item be dragged: on start it records its world position and parent, moves under
 * dragParent and, when it has a RectTransform, swaps to dragLayout while keeping size and
 * position. Each drag step places it at the pointer in main camera space with z 0; on release
 * OnDragEnd gets the screen position and Revert restores parent, position and saved layout.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragAble : MonoBehaviour, IBeginDragHandler,
        IDragHandler,
        IEndDragHandler
{
    public Transform dragParent;
    public CzfLayoutStyle dragLayout;
    private Transform oldParent;
    private Vector3 oldPos;
    private CzfLayoutStyle layout;
    private RectTransform rect;
    public event CzfEvent<DragAble, Vector2> OnDragEnd;

    void Start()
    {
        // rect is cached here, so a drag before Start runs is treated as having no RectTransform.
        rect = GetComponent<RectTransform>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        oldPos = transform.position;
        oldParent = transform.parent;
        transform.SetParent(dragParent);
        if (rect != null)
        {
            layout = rect.GetLayoutStyle();
            rect.SetLayoutStyle(dragLayout);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = Camera.main.ScreenToWorldPoint(eventData.position).SetZ(0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (OnDragEnd != null)
        {
            // Listeners run before Revert, so they still see the item at the drop point under
            // dragParent.
            OnDragEnd(this, eventData.position);
        }
        Revert();
    }

    public void Revert()
    {
        transform.SetParent(oldParent);
        transform.position = oldPos;
        if (rect != null)
        {
            rect.SetLayoutStyle(layout);
        }
    }

    [ContextMenu("test")]
    public void DebugSize()
    {
        if (rect != null)
        {
            Debug.Log(rect.offsetMax + "\n" + rect.offsetMin + "\n" + rect.rect + "\n" + rect.rect.center);
        }
        CzfGridLayoutGroup parent = oldParent.GetComponent<CzfGridLayoutGroup>();
        transform.SetParent(oldParent);
        parent.MySetChildAlongAxis(rect, 0, 0, 0);
    }
}
