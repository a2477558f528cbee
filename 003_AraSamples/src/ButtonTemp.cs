/*
 * Wraps a Button so a click plays a UI sound and raises OnClick with this instance. Select and
 * UnSelect swap the image sprite and resize the image to that sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ButtonTemp : MonoBehaviour
{
    public event CzfEvent<ButtonTemp> OnClick;

    public Button btn;
    public Sprite unSlectSprite;
    public Sprite selectSprite;

    void Start()
    {
        // Removing first keeps only one listener.
        btn.onClick.RemoveListener(OnClickBtn);
        btn.onClick.AddListener(OnClickBtn);
    }

    public void Select()
    {
        Image i = btn.GetComponent<Image>();
        i.sprite = selectSprite;
        i.SetNativeSize();
    }

    public void UnSelect()
    {
        Image i = btn.GetComponent<Image>();
        i.sprite = unSlectSprite;
        i.SetNativeSize();
    }

    void OnClickBtn()
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);
        if (OnClick != null)
        {
            OnClick(this);
        }
       
    }

}
