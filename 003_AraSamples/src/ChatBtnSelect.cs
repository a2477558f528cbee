/*
 * Chat panel tab button that plays a toggle sound and raises OnClick when pressed. Select swaps in
 * the global bth sprite and UnSelect restores onSprite, without resizing either.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 聊天界面的按钮
/// </summary>
public class ChatBtnSelect : MonoBehaviour
{
    public event CzfEvent<ChatBtnSelect> OnClick;
    public Button btn;
    public Sprite onSprite;
    // Use this for initialization
    void Start()
    {
        // Removing first keeps the handler registered only once.
        btn.onClick.RemoveListener(OnClickBtn);
        btn.onClick.AddListener(OnClickBtn);
    }

    public void Select()
    {
        Image image = btn.GetComponent<Image>();
        image.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "bth");
    }

    public void UnSelect()
    {
        Image image = btn.GetComponent<Image>();
        image.sprite = onSprite;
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
