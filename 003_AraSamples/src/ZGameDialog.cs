/*
 * Message dialog that shows the given text and grows its panel with an overshoot ease. It destroys
 * its own game object once the closing tween finishes. Both the confirm button and the background
 * mask close it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ZGameDialog : MonoBehaviour
{
    public Button affirmBtn;
    public Text tipError;
    public Button maskBtn;
    public Transform dialog;
    public void Open(string message)
    {
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        this.tipError.text = message;
        this.transform.gameObject.SetActive(true);
        dialog.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        affirmBtn.onClick.AddListener(OnClickAffirmBtn);
        maskBtn.onClick.AddListener(OnClickAffirmBtn);
    }
    void OnClickAffirmBtn()
    {
        Close();
    }
    public void Close()
    {
        ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
        // Destroying the object in the tween's completion lets the shrink animation play out
        // before removal.
        dialog.DOScale(Vector3.zero, 0.3f).OnComplete(()=> 
        {
            affirmBtn.onClick.RemoveListener(OnClickAffirmBtn);
            Destroy(this.gameObject);
        });
    }
}
