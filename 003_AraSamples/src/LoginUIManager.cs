/*
 * On enable, sets the UI camera to clear with a solid colour, opens the login widget, plays the
 * login music and marks GamePara.isLogin false.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 登陆界面的包
/// </summary>
public class LoginUIManager : MonoBehaviour
{


    void OnEnable()
    {
        ZUITool.instance.uiCamera.clearFlags = CameraClearFlags.SolidColor;
        ZUITool.instance.OpenWidget<LoginWidget>(true);
        ZSoundTool.instance.PlayMusic("login", ZSoundTool.SoundType.ui);
        GamePara.isLogin = false;
    }
}
