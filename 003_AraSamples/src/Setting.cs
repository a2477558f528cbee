/*
 * Settings dialog that mirrors ZUserData's sound, music and control mode into toggles and writes
 * changes back. Control mode uses two toggles kept opposite: each handler stores the mode, flips
 * the other toggle and shows its own child image only while that toggle is off. Opening scales the
 * dialog in; either button scales it out and then deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置界面
/// </summary>
public class Setting : MonoBehaviour
{

    public Toggle music;
    public Toggle soundEffect;
    public Toggle controlModel;//自选、自动
    public Toggle controlModel1;//自选、自动
    public Button closeBtn;
    public Button selfBtn;
    public Transform dialog;

    void Start()
    {
        Load();
    }

    public void Load()
    {
        // On the first call the toggles are set before any listener is attached, so syncing plays
        // no sound and writes nothing back.
        this.soundEffect.isOn = ZUserData.instance.Sound;
        this.music.isOn = ZUserData.instance.Music;
        this.controlModel.isOn = ZUserData.instance.ControlModel;
        this.controlModel1.isOn = !ZUserData.instance.ControlModel;
        // The child 0 image is shown when its toggle is off, matching what the handlers set later.
        this.controlModel.transform.GetChild(0).GetComponent<Image>().enabled = !ZUserData.instance.ControlModel;
        this.controlModel1.transform.GetChild(0).GetComponent<Image>().enabled = ZUserData.instance.ControlModel;
        // Both buttons close the dialog through the same handler.
        this.selfBtn.onClick.RemoveListener(OnClickAffirmBtn);
        this.selfBtn.onClick.AddListener(OnClickAffirmBtn);
        this.closeBtn.onClick.RemoveListener(OnClickAffirmBtn);
        this.closeBtn.onClick.AddListener(OnClickAffirmBtn);
        this.soundEffect.onValueChanged.RemoveListener(this.ChangeSound);
        this.soundEffect.onValueChanged.AddListener(this.ChangeSound);
        this.controlModel.onValueChanged.RemoveListener(this.ChangeCtrlModel);
        this.controlModel.onValueChanged.AddListener(this.ChangeCtrlModel);
        this.controlModel1.onValueChanged.RemoveListener(this.ChangeCtrlModel1);
        this.controlModel1.onValueChanged.AddListener(this.ChangeCtrlModel1);
        this.music.onValueChanged.RemoveListener(this.ChangeMusic);
        this.music.onValueChanged.AddListener(this.ChangeMusic);
    }

    void OnClickAffirmBtn()
    {
        ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
        // The object is deactivated only when the 0.3 s shrink completes.
        dialog.DOScale(Vector3.zero, 0.3f).OnComplete(() => { this.transform.gameObject.SetActive(false); });
    }

    private void ChangeSound(bool bln)
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);
        ZUserData.instance.Sound = bln;
    }

    //音乐开关
    private void ChangeMusic(bool bln)
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);
        ZUserData.instance.Music = bln;
    }

    //清晰度设置
    private void OnClickQuality(bool bln)
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);
    }

    //切换自动施放技能
    private void ChangeCtrlModel(bool bln)
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);
        ZUserData.instance.ControlModel = bln;
        // Changing controlModel1 here fires ChangeCtrlModel1 with !bln. That handler writes the
        // same mode and sets controlModel to the value it already has, so the pair settles after
        // one round.
        this.controlModel1.isOn = !bln;
        this.controlModel.transform.GetChild(0).GetComponent<Image>().enabled = !bln;
    }

    //切换自动施放技能
    private void ChangeCtrlModel1(bool bln)
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);
        // Inverse of ChangeCtrlModel: this toggle being on means ControlModel is false.
        ZUserData.instance.ControlModel = !bln;
        this.controlModel.isOn = !bln;
        this.controlModel1.transform.GetChild(0).GetComponent<Image>().enabled = !bln;
    }

    //打开对话框
    public void OpenDialog()
    {
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        this.transform.gameObject.SetActive(true);
        // Kills any pending close tween so its OnComplete cannot hide the dialog that was just
        // reopened.
        dialog.DOKill();
        dialog.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }
}
