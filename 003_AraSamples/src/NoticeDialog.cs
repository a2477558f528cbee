/*
 * Animated message dialog. Load sets the text and wires the close button. OpenNoticeDialog scales
 * the panel in from zero over 0.3 s, and closing scales it out and then deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 不统一的提示消息
/// </summary>
public class NoticeDialog : MonoBehaviour
{
    public Button closeBtn;
    public Text label;
    public Transform dialog;
    public ScrollRect scrollView;

    public void Load(string notic)
    {
        label.text = notic;
        closeBtn.onClick.RemoveListener(OnClickCloseBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    void OnClickCloseBtn()
    {
        ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
        dialog.DOScale(Vector3.zero, 0.3f).OnComplete(() =>
        {
            transform.gameObject.SetActive(false);
        });
    }

    //动画方式打开一个通用对话框
    public void OpenNoticeDialog()
    {
        // Scroll content stays hidden during the opening tween, then is shown at local position
        // zero with its velocity cleared.
        scrollView.content.gameObject.SetActive(false);
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        transform.gameObject.SetActive(true);
        // Killing running tweens stops a pending close from hiding the dialog after it reopens.
        dialog.DOKill();
        dialog.localScale = Vector3.zero;
        dialog.DOScale(Vector3.one, 0.3f).OnComplete(()=> {
            scrollView.velocity = Vector2.zero;
            scrollView.content.gameObject.SetActive(true);
            scrollView.content.transform.localPosition = Vector3.zero;
        });
    }
}
