/*
 * DOTween press feedback: pointer down shrinks the object to 0.8 scale over 0.3s. Pointer up or
 * exit tweens it back to full scale over 0.6s, with an elastic ease when isBounce is set and
 * OutBack otherwise.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UIBtnAnimation :MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    //起飞
    public bool isBounce = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.DOScale(0.8f, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isBounce)
        {
            transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutElastic);
        }
        else
        {
            transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
        }

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isBounce)
        {
            transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutElastic);
        }
        else
        {
            transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
        }
    }

}
