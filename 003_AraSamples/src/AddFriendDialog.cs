/*
 * Shows a pop-up where the player types a numeric friend ID, sends it to the server as an
 * ApplyFriend request, and shrinks the pop-up away once the server answers with code 0. Open and
 * Close animate addFriendDialog's scale with DOTween, and the GameObject's active flag follows
 * whether the pop-up is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AddFriendDialog : MonoBehaviour {
    public Button addFriendDialogClose;
    public Button sureAddBtn;
    public InputField friendInputField;
    public Transform addFriendDialog;
	
	public void Open () {
        // Tweens are killed first so that a running close tween cannot finish and deactivate the
        // dialog that is being reopened.
        addFriendDialog.DOKill();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            addFriendDialog.localScale = Vector3.zero;
            addFriendDialog.DOScale(1, 0.3f);
            friendInputField.text = string.Empty;
        }
        else
        {
            addFriendDialog.DOScale(1, 0.3f);
        }
        // Each listener is removed before it is added, so each button keeps one listener however
        // often Open runs.
        sureAddBtn.onClick.RemoveListener(OnClickSureAddBtn);
        sureAddBtn.onClick.AddListener(OnClickSureAddBtn);
        addFriendDialogClose.onClick.RemoveListener(Close);
        addFriendDialogClose.onClick.AddListener(Close);
	}

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            addFriendDialog.DOScale(0, 0.3f).OnComplete(delegate { gameObject.SetActive(false); });
        }
    }

    void OnClickSureAddBtn()
    {
        int fid;
        if (int.TryParse(friendInputField.text, out fid))
        {
            ZServer.instance.Call("ApplyFriend", ApplyFriend, fid);
        }
        else
        {
            ZUITool.instance.DialogOpen("ID只能为数字");
        }
    }

    void ApplyFriend(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            Debug.Log(arg2);
            if (gameObject.activeSelf)
            {
                addFriendDialog.DOScale(0, 0.3f).OnComplete(delegate { gameObject.SetActive(false); });
            }
        }
    }
}
