/*
 * Runs a chat popup with three tabs. Each tab button shows its own scroll view, and typed messages
 * are posted into whichever view is active. Opening scales the window in, wires the tab, send and
 * close handlers, and selects the comprehensive tab. Closing shrinks the window, deactivates it
 * and unhooks the tab buttons. Sending builds a line-wrapped copy of the user chat template. Two
 * coroutines then parent it into the visible view and resize it over the following frames.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChatDialog : MonoBehaviour
{
    public ChatBtnSelect comprehensiveChatBtn;
    public ChatBtnSelect principalityChatBtn;
    public ChatBtnSelect friendChatBtn;

    public Transform chatWindow;
    public ScrollRect comprehensiveChat;
    public ScrollRect principalityChat;
    public ScrollRect friendChat;

    public Button sendBtn;
    public InputField inputField;

    public UserChatTemp userChatTemp;

    public Button close;

    /// <summary>
    /// The tab currently highlighted; null until the first SelectBtn call, which lets SelectBtn
    /// skip UnSelect that first time.
    /// </summary>
    private ChatBtnSelect currentChatBtn;
    private UserChatTemp userChat;

    /// <summary>
    /// Filled only by the Get...ChatList callbacks and only when their status argument is 0;
    /// otherwise they stay null and are passed as null to the window loaders.
    /// </summary>
    private List<Hashtable> comprehensiveChatList;
    private List<Hashtable> principalityChatList;
    private List<Hashtable> friendChatList;
    public void OpenChatDialog()
    {
        // Kills any running tween first, so a pending close tween cannot fire its OnComplete and
        // deactivate the window just after it was reopened.
        chatWindow.DOKill();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            // Starts from zero scale only when the window was hidden, so the 0.3 s grow always
            // runs from nothing on a fresh open.
            chatWindow.localScale = Vector3.zero;
            chatWindow.DOScale(1, 0.3f);
        }
        else
        {
            // Already visible: grows back from whatever scale the killed tween left, without
            // reinitialising.
            chatWindow.DOScale(1, 0.3f);
        }

        LoadComprehensiveChat();
        // Wiring must come before selecting so the tab buttons are hooked before the first tab
        // switch.
        SelectBtn(comprehensiveChatBtn);
    }

    public void CloseChatDialog()
    {
        if (gameObject.activeSelf)
        {
            // The quick 0.1 s shrink to half size is followed by deactivation; the object stays
            // active until the tween completes.
            chatWindow.DOScale(0.5f, 0.1f).OnComplete(delegate
            {
                gameObject.SetActive(false);
            });
        }

        // Unhooks the tab handlers, and LoadComprehensiveChat rehooks them on the next open.
        comprehensiveChatBtn.OnClick -= SelectBtn;
        principalityChatBtn.OnClick -= SelectBtn;
        friendChatBtn.OnClick -= SelectBtn;
    }

    /// <summary>
    /// 加载综合聊天
    /// </summary>
    public void LoadComprehensiveChat()
    {
        // Removing before adding keeps exactly one SelectBtn subscription per button, however many
        // times the dialog is opened.
        comprehensiveChatBtn.OnClick -= SelectBtn;
        comprehensiveChatBtn.OnClick += SelectBtn;
        principalityChatBtn.OnClick -= SelectBtn;
        principalityChatBtn.OnClick += SelectBtn;
        friendChatBtn.OnClick -= SelectBtn;
        friendChatBtn.OnClick += SelectBtn;

        // Same remove-then-add pattern for the UnityEvent listeners, so repeated opens never send
        // or close twice per click.
        sendBtn.onClick.RemoveListener(OnClickSendBtn);
        sendBtn.onClick.AddListener(OnClickSendBtn);
        close.onClick.RemoveListener(CloseChatDialog);
        close.onClick.AddListener(CloseChatDialog);
    }

    /// <summary>
    /// Server-style callback; the list is stored only when the first argument is 0, and arg2 must
    /// then be a List&lt;Hashtable&gt; or the cast throws.
    /// </summary>
    private void GetComprehensiveChatList(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            comprehensiveChatList = (List<Hashtable>)arg2;
        }
    }

    /// <summary>
    /// 加载综合聊天窗口
    /// </summary>
    private void LoadComprehensiveChatWindow(List<Hashtable> comprehensiveChatList)
    {
        // Exactly one of the three views is active at a time, and WindowWaiting relies on this to
        // pick where a new message goes.
        comprehensiveChat.gameObject.SetActive(true);
        principalityChat.gameObject.SetActive(false);
        friendChat.gameObject.SetActive(false);
    }

    /// <summary>
    /// 加载公国聊天
    /// </summary>
    public void LoadPrincipalityChat()
    {

    }

    private void GetPrincipalityChatList(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            principalityChatList = (List<Hashtable>)arg2;
        }
    }

    /// <summary>
    /// 加载公国聊天窗口
    /// </summary>
    private void LoadPrincipalityChatWindow(List<Hashtable> principalityChatList)
    {
        comprehensiveChat.gameObject.SetActive(false);
        principalityChat.gameObject.SetActive(true);
        friendChat.gameObject.SetActive(false);
    }

    /// <summary>
    /// 加载朋友聊天
    /// </summary>
    public void LoadFriendChat()
    {

    }

    private void GetFriendChatList(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            friendChatList = (List<Hashtable>)arg2;
        }
    }

    /// <summary>
    /// 加载朋友聊天窗口
    /// </summary>
    private void LoadFriendChatWindow(List<Hashtable> friendChatList)
    {
        comprehensiveChat.gameObject.SetActive(false);
        principalityChat.gameObject.SetActive(false);
        friendChat.gameObject.SetActive(true);
    }

    /// <summary>
    /// 选中按钮
    /// </summary>
    /// <param name="btnTemp"></param>
    private void SelectBtn(ChatBtnSelect btnTemp)
    {
        // Clicking the already selected tab does nothing, which avoids re-toggling the views.
        if (currentChatBtn == btnTemp)
        {
            return;
        }

        if (currentChatBtn!=null)
        {
            currentChatBtn.UnSelect();
        }
        // The new tab is stored before Select, so the next call unselects it correctly.
        currentChatBtn = btnTemp;
        btnTemp.Select();

        // The button is matched by reference against the three inspector fields; any other button
        // is highlighted but switches no view.
        if (btnTemp == comprehensiveChatBtn)
        {
            LoadComprehensiveChatWindow(comprehensiveChatList);
        }
        else if (btnTemp == principalityChatBtn)
        {
            LoadPrincipalityChatWindow(principalityChatList);
        }
        else if (btnTemp == friendChatBtn)
        {
            LoadFriendChatWindow(friendChatList);
        }
    }
    /// <summary>
    /// 点击发送按钮
    /// </summary>
    private void OnClickSendBtn()
    {
        // Empty input is ignored, so no template is created.
        if (inputField.text != string.Empty)
        {
            userChat = Instantiate(userChatTemp);
            string temp = inputField.text;
            // Strings shorter than 10 characters skip wrapping; a 10-character string enters the
            // loop but i never reaches 10, so it stays on one line.
            if (temp.Length >= 10)
            {
                for (int i = 0; i < temp.Length; i++)
                {
                    // The loop re-reads temp.Length, so it also walks the inserted characters;
                    // newlines land at 10, 21, 32 and so on. For example, 25 characters become
                    // lines of 10, 10 and 5.
                    if (i % 11 == 10)
                    {
                        temp = temp.Insert(i, "\n");
                    }
                }
            }
            userChat.userChatMessage.text = temp;
            inputField.text = string.Empty;
            // Both coroutines run on this dialog's MonoBehaviour; the template's background resize
            // and the reparenting each wait for end of frame.
            StartCoroutine(userChat.BgWaiting());
            StartCoroutine(WindowWaiting());
        }
    }

    private IEnumerator WindowWaiting()
    {
        // Waiting a frame lets the freshly instantiated template lay out its text before it is
        // moved into a scroll view.
        yield return new WaitForEndOfFrame();

        if (comprehensiveChat.gameObject.activeSelf)
        {
            // The false argument keeps local layout values instead of preserving world position
            // under the content transform.
            userChat.transform.SetParent(comprehensiveChat.content, false);
        }
        else if (principalityChat.gameObject.activeSelf)
        {
            userChat.transform.SetParent(principalityChat.content, false);
        }
        else if (friendChat.gameObject.activeSelf)
        {
            userChat.transform.SetParent(friendChat.content, false);
        }

        yield return new WaitForEndOfFrame();

        // After one more frame, the fitter has sized the message text, so it is switched off to
        // freeze that size.
        userChat.userChatMessage.GetComponent<ContentSizeFitter>().enabled = false;
    }
}
