/*
 * Login screen. Open fills the fields from ZUserData, wires the register and login buttons and
 * shows the version. Login checks that both fields are non-empty, shows a waiting mask and calls
 * KServer.current.Login. The callback clears the mask and either loads mainScene or shows the
 * returned message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 登陆界面
/// </summary>
public class LoginWidget : ZWidget<LoginWidget>
{
    public AccountTemp accountTemp;
    public Button registerBtn;
    public Button loginBtn;
    public InputField accountInput;
    public InputField passWordInput;
    public Transform scrollView;
    public Transform scrollItemParent;
    public RegisterWgt registerWgt;
    public Text versionLabel;


    override public void Open()
    {
        base.Open();
        accountInput.text = ZUserData.AccountID;
        passWordInput.text = ZUserData.Password;
        Load(accountInput.text, passWordInput.text);
        string version = GamePara.VERSION;
        versionLabel.text = "此版本仅供测试: v" + version;
    }

    override public void Close()
    {
        base.Close();
        // Closing destroys the widget object rather than just hiding it.
        Destroy(gameObject);
    }

    //账户界面信息放入
    public void Load(string account, string password)
    {
        ZUITool.instance.OpenNoticeDialog(false);
        //登陆监听
        registerBtn.onClick.RemoveListener(OnClickRegisterBtn);
        // Each listener is removed before being added, so repeated Open calls register it once.
        registerBtn.onClick.AddListener(OnClickRegisterBtn);
        loginBtn.onClick.RemoveListener(OnClickLoginBtn);
        loginBtn.onClick.AddListener(OnClickLoginBtn);
    }

    //点击注册按钮
    void OnClickRegisterBtn()
    {
        registerWgt.Open();
    }

    //点击登陆按钮
    void OnClickLoginBtn()
    {
        // Empty fields stop here with a dialog, before any sound or server call.
        if (accountInput.text == string.Empty)
        {
            ZUITool.instance.DialogOpen("账号不能为空");
            return;
        }
        if (passWordInput.text == string.Empty)
        {
            ZUITool.instance.DialogOpen("密码不能为空");
            return;
        }
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
        ZUITool.instance.OpenWaitingMask();
        KServer.current.Login(accountInput.text, passWordInput.text, LoadDataCallBack);
    }

    void LoadDataCallBack(int arg1, object arg2)
    {
        ZUITool.instance.CloseWaitingMask();
        // Code 0 means success; for any other code, a message is shown only when the payload is a
        // string.
        if (arg1 == 0)
        {
            KLaunch.instance.LoadLevel("mainScene");
        }
        else
        {
            if(arg2 is string)
            ZUITool.instance.DialogOpen(arg2.ToString());
        }
    }
}
