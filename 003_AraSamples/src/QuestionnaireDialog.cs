/*
 * Hides its own GameObject, with a close sound, when the close button is pressed; the listener is
 * wired once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionnaireDialog : MonoBehaviour
{
    public Button closeBtn;

    void Start()
    {
        closeBtn.onClick.RemoveListener(OnClickCloseBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    void OnClickCloseBtn()
    {
        ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
        transform.gameObject.SetActive(false);
    }
}
