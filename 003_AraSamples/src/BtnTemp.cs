/*
 * Wraps a Button so that a click plays a UI click sound and then raises OnClick with this
 * component; Select and UnSelect have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 可变色的button模版
/// </summary>
public class BtnTemp : MonoBehaviour
{
    public event CzfEvent<BtnTemp> OnClick;
    public Button btn;
    private void Start()
    {
        Load();
    }
    public void Load()
    {
        // Removing before adding leaves exactly one listener when Load runs again after Start.
        btn.onClick.RemoveListener(OnClickBtn);
        btn.onClick.AddListener(OnClickBtn);
    }
    public void Select()
    {
    }
    public void UnSelect()
    {
    }
    void OnClickBtn()
    {
        ZSoundTool.instance.PlaySound("button_click03", ZSoundTool.SoundType.ui);
        if(OnClick!=null)
        {
            OnClick(this);
        }
    }

}
