/*
 * Navigation-bar tab button. A click plays a toggle sound and raises OnClick, and the listener
 * chooses which tab calls Select or UnSelect to restyle itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 导航条上三个按钮的模版
/// </summary>
public class ButtonTemp1 : MonoBehaviour
{
    public event CzfEvent<ButtonTemp1> OnClick;
    public Button btn;
    public Sprite OnSprite;
    public Text tital;
    // Use this for initialization
    void Start()
    {
        btn.onClick.RemoveListener(OnClickBtn);
        btn.onClick.AddListener(OnClickBtn);
    }

    //被选择时调用
    public void Select()
    {
        // Selected look: the global atlas sprite named bth at native size, title shadow on, brown
        // outline and a 30-point font.
        Image image = btn.GetComponent<Image>();
        image.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "bth");
        image.SetNativeSize();
        Shadow shodow = tital.GetComponent<Shadow>();
        shodow.enabled = true;
        Outline outline = tital.GetComponent<Outline>();
        outline.effectColor = ZMethodTool.RGBToColor(70, 38, 0);
        tital.fontSize = 30;
    }
    
    //取消选择时调用
    public void UnSelect()
    {
        // Unselected look: the inspector-assigned OnSprite, shadow off, a blue outline and a
        // 24-point font.
        Image image = btn.GetComponent<Image>();
        image.sprite = OnSprite;
        image.SetNativeSize();
        Shadow shodow = tital.GetComponent<Shadow>();
        shodow.enabled = false;
        Outline outline = tital.GetComponent<Outline>();
        outline.effectColor = ZMethodTool.RGBToColor(2, 70, 146);
        tital.fontSize = 24;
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
