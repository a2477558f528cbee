/*
 * Challenge detail pop-up opened with a challenge type. It scales its dialog in, and its button
 * raises OnClick and then closes. The button's Close shrinks the dialog and, when the tween ends,
 * hides this object and opens Widget03 through ChallengeWidget's instance. The mask only shrinks
 * and hides.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class Widget02 : MonoBehaviour {
    public Transform dialog;
    public Button mask;
    public Image tipImg;
    public Text minCoin;
    public Text minExe;
    public Text minWin;
    public Text maxCoin;
    public Text maxExe;
    public Text maxWin;
    public Text costLabel;
    public Button btn;
    [System.NonSerialized]
    public int type;

    public event CzfEvent OnClick;

    public void Open(int type)
    {
        this.type = type;
        transform.gameObject.SetActive(true);
        // Tweens are killed first so that a pending shrink cannot hide the pop-up that was just
        // opened.
        dialog.DOKill();
        dialog.DOScale(Vector3.one, 0.3f);
        Load();
    }
    public void Load()
    {
        btn.onClick.RemoveListener(OnClickBtn);
        btn.onClick.AddListener(OnClickBtn);
        mask.onClick.RemoveListener(OnClickMask);
        mask.onClick.AddListener(OnClickMask);
    }
    void OnClickBtn()
    {
        if (OnClick != null) OnClick();
        Close();
    }

    void OnClickMask()
    {
        dialog.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f).OnComplete(delegate { this.transform.gameObject.SetActive(false) ;});
    }
    public void Close()
    {
        dialog.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f).OnComplete(delegate {
            this.transform.gameObject.SetActive(false);
            ZWidget<ChallengeWidget>.instance.OpenWidget03();
        });
    }
}
