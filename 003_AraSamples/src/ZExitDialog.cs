/*
 * Quit-confirmation dialog built on DOTween scale tweens. OpenDialog activates the object and
 * grows the inner panel to full scale. CloseDialog shrinks the panel to zero and then deactivates
 * the object. The confirm button quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ZExitDialog : MonoBehaviour 
{
    public Button sureBtn;
    public Button concelBtn;
    public Transform dialog;
    // Use this for initialization
    void Start()
    {
        // Removing each handler before adding it keeps it registered at most once on these
        // buttons.
        concelBtn.onClick.RemoveListener(CloseDialog);
        concelBtn.onClick.AddListener(CloseDialog);
        sureBtn.onClick.RemoveListener(QuiteGame);
        sureBtn.onClick.AddListener(QuiteGame);
    }
    /// <summary>
    /// 打开
    /// </summary>
    public void OpenDialog()
    {
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        this.transform.gameObject.SetActive(true);
        // Killing running tweens stops an unfinished close tween, whose completion would otherwise
        // deactivate the dialog that was just opened.
        dialog.DOKill();
        dialog.DOScale(Vector3.one, 0.3f);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void CloseDialog()
    {
        ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
        dialog.DOScale(Vector3.zero, 0.3f).OnComplete(()=> 
        {
            this.transform.gameObject.SetActive(false);
        });
    }

    void QuiteGame()
    {
        Application.Quit();
    }
}
