/*
 * Registration panel opened from the login screen. Open and Load clear the fields and error
 * markers and wire the buttons. The register handler checks nickname, account and password, shows
 * an error label with a sized background for each failure, and submits through
 * KServer.current.Register only when all checks pass. LoadCallBack handles the server result:
 * success loads mainScene, while the other handled codes put the register listener back and may
 * show a duplicate error.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 注册界面
/// </summary>
public class RegisterWgt : MonoBehaviour
{
    public Button concleBtn;
    public Button registerBtn;
    public InputField nickName;
    public InputField account;
    public InputField password;
    public Text checkName;
    public Text checkAccount;
    public Text checkPassword;
    public Image checkNameBg;
    public Image checkAccountBg;
    public Image checkPasswordBg;
    

    //打开并初始化
    public void Open()
    {
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        Load();
        gameObject.SetActive(true);
    }

    //初始化
    public void Load()
    {
        // Clearing on every open keeps earlier input and errors from carrying over.
        ClearData();
        ClearCheck();
        concleBtn.onClick.RemoveListener(OnClickCloseBtn);
        concleBtn.onClick.AddListener(OnClickCloseBtn);
        registerBtn.onClick.RemoveListener(OnClickRegisterBtn);
        registerBtn.onClick.AddListener(OnClickRegisterBtn);
    }

    //点击关闭按钮响应
    void OnClickCloseBtn()
    {
        ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
        transform.gameObject.SetActive(false);
        ClearData();
        ClearCheck();
    }

    //点击注册按钮响应
    void OnClickRegisterBtn()
    {
        ClearCheck();
        bool canRegister = true;
        // The three checks are independent, so every failing field shows its message after one
        // click; canRegister records whether any check failed. A nickname longer than 7 characters
        // fails.
        if (StringTool.IsNullOrEmpty(nickName.text))
        {
            canRegister = false;
            checkName.text = "昵称不能为空";
            StartCoroutine(MyTask(checkNameBg));
        }else if (nickName.text.Length > 7)
        {
            canRegister = false;
            checkName.text = "昵称不得超过5个字符";
            StartCoroutine(MyTask(checkNameBg));
        }
        // Accounts must be 6 to 30 characters; for example, a 5-character account fails with the
        // minimum-length message.
        if (StringTool.IsNullOrEmpty(account.text))
        {
            canRegister = false;
            checkAccount.text = "账号不符合规定";
            StartCoroutine(MyTask(checkAccountBg));
        }
        else if(account.text.Length < 6)
        {
            canRegister = false;
            checkAccount.text = "账号不得少于6字符";
            StartCoroutine(MyTask(checkAccountBg));
        }
        else if(account.text.Length >30)
        {
            canRegister = false;
            checkAccount.text = "账号不得超过30字符";
            StartCoroutine(MyTask(checkAccountBg));
        }
        // Passwords must be 6 to 20 characters.
        if (StringTool.IsNullOrEmpty(password.text))
        {
            canRegister = false;
            checkPassword.text = "密码不符合规定";
            StartCoroutine(MyTask(checkPasswordBg));
        }
        else if(password.text.Length>20)
        {
            canRegister = false;
            checkPassword.text = "密码不得超过20字符";
            StartCoroutine(MyTask(checkPasswordBg));
        }
        else if(password.text.Length<6)
        {
            canRegister = false;
            checkPassword.text = "密码不得少于6字符";
            StartCoroutine(MyTask(checkPasswordBg));
        }

        if (canRegister)
        {
            ZUITool.instance.OpenWaitingMask();
            ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
            // Removing the listener blocks repeated submits while the request is pending;
            // LoadCallBack adds it back for codes 2, -4 and -5.
            registerBtn.onClick.RemoveListener(OnClickRegisterBtn);
            KServer.current.Register(account.text, password.text, nickName.text, LoadCallBack);
        }
        else
        {
            ZSoundTool.instance.PlaySound("button_disable", ZSoundTool.SoundType.ui);
        }
    }

    //清除数据
    public void ClearData()
    {
        nickName.text = string.Empty;
        account.text = string.Empty;
        password.text = string.Empty;
    }

    //请求回调
    public void LoadCallBack(int arg1, object arg2)
    {
        switch (arg1)
        {
            // Success keeps the waiting mask up while mainScene loads.
            case 0:
                ZUITool.instance.OpenWaitingMask();
                this.LoadDataCallBack(arg1, arg2);
                
                break;
            case 2:
                registerBtn.onClick.AddListener(OnClickRegisterBtn);
                ZUITool.instance.CloseWaitingMask();
                break;
            // A duplicate account or nickname shows its marker directly, without the AutoSize step
            // that MyTask applies.
            case -4:
                registerBtn.onClick.AddListener(OnClickRegisterBtn);
                checkAccountBg.gameObject.SetActive(true);
                checkAccount.text = "账号已注册";
                break;
            case -5:
                registerBtn.onClick.AddListener(OnClickRegisterBtn);
                checkNameBg.gameObject.SetActive(true);
                checkName.text = "昵称已存在";
                break;
        }
    }
    void LoadDataCallBack(int arg1, object arg2)
    {
        KLaunch.instance.LoadLevel("mainScene");
    }

    //清楚检查出的错误提示
    public void ClearCheck()
    {
        checkNameBg.gameObject.SetActive(false);
        checkAccountBg.gameObject.SetActive(false);
        checkPasswordBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// The background is activated first and sized after the frame ends, once the newly set message
    /// text has had a layout pass.
    /// </summary>
    IEnumerator MyTask(Image bg)
    {
        bg.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        AutoSize rectsize = bg.GetComponent<AutoSize>();
        rectsize.SetSize();
    }
}
