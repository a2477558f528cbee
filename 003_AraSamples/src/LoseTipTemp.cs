/*
 * One defeat marker that reveals its wrong image with a 0.3 second scale tween. Once the image is
 * visible, further calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoseTipTemp : MonoBehaviour {
    public Image bgImg;
    public Image wrongImg;

    public void DefeatTip()
    {
        if(wrongImg.gameObject.activeSelf)
        {
            return;
        }
        wrongImg.transform.gameObject.SetActive(true);
        wrongImg.transform.DOScale(Vector2.one, 0.3f);
    }
}
