/*
 * Raises OnJump when this element is pressed and shows pressImg until release; a press with no
 * OnJump handler shows nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JumpBtnEvent : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {
    public CzfEvent<JumpBtnEvent> OnJump;
    public Image pressImg;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnJump!=null)
        {
            OnJump(this);
            pressImg.gameObject.SetActive(true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressImg.gameObject.SetActive(false);
    }
}
