/*
 * Shows a mailbox popup. The server mail list fills a scrolling column of MailItem rows, and the
 * selected row's title, date, body and attachments appear in a detail pane. Opening from hidden
 * plays a sound, clears the pane and requests all mail. The callback rebuilds the rows and wires
 * the receive and delete buttons. Selecting a row marks it read locally and on the server, and
 * picks the pane layout and buttons from its appendix and read state. The receive and delete
 * callbacks update the shared Hashtable and redraw.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MailDialog : MonoBehaviour
{
    public MailItem mailItemTemp;
    public Text mailItemText;
    public Text mailItemTitle;
    public Text mailItemTime;

    public Button close;
    public ScrollRect mailItemPos;
    public Transform dialog;
    public ScrollRect enclosure;
    public ScrollRect message;

    public RewardItem rewardItemTemp;
    public Button receiveBtn;
    public Button deleteBtn;

    /// <summary>
    /// Holds the Hashtables shown as rows; each MailItem keeps a reference to its own entry, so
    /// changes made through currentMail.data are visible here.
    /// </summary>
    private List<Hashtable> mailList;
    public void Open()
    {
        // Killing tweens first stops a running close tween from deactivating the dialog after it
        // reopens.
        dialog.DOKill();
        if (!gameObject.activeSelf)
        {
            ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
            gameObject.SetActive(true);
            dialog.localScale = Vector3.zero;
            dialog.DOScale(1, 0.3f);
            // The pane is cleared and mail reloaded only on a fresh open; reopening while visible
            // just regrows the dialog.
            ClearMessage();
            Load();
        }
        else
        {
            dialog.DOScale(1, 0.3f);
        }
    }

    private void ClearMessage()
    {
        mailItemText.text = string.Empty;
        mailItemTitle.text = string.Empty;
        mailItemTime.text = string.Empty;
        deleteBtn.gameObject.SetActive(false);
        receiveBtn.gameObject.SetActive(false);
        TrasformTool.ClearChildren(enclosure.content);
        enclosure.gameObject.SetActive(false);
    }

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
            // The object is deactivated only after the 0.3 s shrink completes.
            dialog.DOScale(0, 0.3f).OnComplete(delegate
            {
                gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// 获取邮件
    /// </summary>
    public void Load()
    {
        close.onClick.RemoveListener(Close);
        close.onClick.AddListener(Close);
        // GetALLMail receives the result; the detail texts are hidden below until a mail is
        // clicked.
        ZServer.instance.Call("GetAllMail", GetALLMail, null);

        mailItemText.gameObject.SetActive(false);
        mailItemTime.gameObject.SetActive(false);
        mailItemTitle.gameObject.SetActive(false);
    }

    private void GetALLMail(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            // Only status 0 rebuilds the list; on any other status the existing rows remain.
            mailList = HashtableTool.ToList<Hashtable>(arg2);
            LoadMails(mailList);
        }
    }

    /// <summary>
    /// 加载邮件
    /// </summary>
    private void LoadMails(List<Hashtable> mailList)
    {
        TrasformTool.ClearChildren(mailItemPos.content);
        // The receive and delete listeners are rewired inside the loop with remove-then-add,
        // leaving one each; with zero mails this loop does not run and they are not wired here.
        for (int i = 0; i < mailList.Count; i++)
        {
            MailItem temp = Instantiate(mailItemTemp);
            temp.transform.SetParent(mailItemPos.content, false);
            temp.Load(mailList[i]);
            temp.OnClick -= OnClickMailItem;
            temp.OnClick += OnClickMailItem;

            receiveBtn.onClick.RemoveListener(OnClickReceiveBtn);
            receiveBtn.onClick.AddListener(OnClickReceiveBtn);

            deleteBtn.onClick.RemoveListener(OnClickDeleteBtn);
            deleteBtn.onClick.AddListener(OnClickDeleteBtn);
        }
        // Every rebuild ends with an empty detail pane and both action buttons hidden, including
        // after a delete.
        ClearMessage();
    }

    /// <summary>
    /// The row whose details are shown; the receive and delete handlers act on its data.
    /// </summary>
    private MailItem currentMail;
    /// <summary>
    /// 点击邮件
    /// </summary>
    private void OnClickMailItem(MailItem clickMailItem)
    {
        // Plain clicks do not force a redraw, so clicking the selected row again does nothing.
        OnClickMailItem(clickMailItem, false);
    }

    private void OnClickMailItem(MailItem clickMailItem, bool flush)
    {
        // flush true forces a redraw of the same row, which GetMailPrize uses after changing
        // readtype.
        if (!flush && currentMail == clickMailItem)
        {
            return;
        }

        if (currentMail != null)
        {
            currentMail.UnSelect();
        }
        currentMail = clickMailItem;
        currentMail.Select();

        //加载详细信息
        //加载内容
        if (!mailItemText.gameObject.activeSelf)
        {
            mailItemText.gameObject.SetActive(true);
        }
        if (!mailItemTime.gameObject.activeSelf)
        {
            mailItemTime.gameObject.SetActive(true);
        }
        if (!mailItemTitle.gameObject.activeSelf)
        {
            mailItemTitle.gameObject.SetActive(true);
        }

        mailItemText.text = HashtableTool.GetVal<string>(clickMailItem.data, "content", null);
        mailItemTime.text = HashtableTool.GetVal(clickMailItem.data, "createtime", new DateTime()).ToString("yyyy-MM-dd");
        mailItemTitle.text = HashtableTool.GetVal<string>(clickMailItem.data, "title", null);

        // readtype is read before it is changed, so a first-time click still sees 0 below. A value
        // of 2 is the state set after a successful prize claim.
        int temp = HashtableTool.GetVal(clickMailItem.data, "readtype", 0);
        if (temp == 0)
        {
            // Marks the entry read in place and reloads the row so its icon switches immediately,
            // without waiting for the server.
            clickMailItem.data["readtype"] = 1;
            clickMailItem.Load(clickMailItem.data);
            ZServer.instance.CallWithoutMask("SetReadType", null, HashtableTool.GetVal(clickMailItem.data, "id", 0));
        }

        //加载物品
        //无物品  右边清空
        //捡取状态->已读未领取||领取状态->已读
        //=>偿取按钮
        //=>删除按钮
        string enclosureStr = HashtableTool.GetVal<string>(clickMailItem.data, "appendix", null);
        // No appendix gives a taller 673x360 message area and only the delete button; with an
        // appendix the message shrinks to 673x210 to make room for the attachment list.
        if (StringTool.IsNullOrEmpty(enclosureStr))
        {
            //无附件
            message.GetComponent<RectTransform>().SetSize(673, 360);
            enclosure.gameObject.SetActive(false);
            deleteBtn.gameObject.SetActive(true);
            receiveBtn.gameObject.SetActive(false);
        }
        else
        {
            message.GetComponent<RectTransform>().SetSize(673, 210);
            enclosure.gameObject.SetActive(true);
            //有附件
            GetEnclosure(clickMailItem);
            // A mail whose prize was already claimed (readtype 2) offers only delete; any other
            // state offers receive.
            if (temp == 2)
            {
                deleteBtn.gameObject.SetActive(true);
                receiveBtn.gameObject.SetActive(false);
            }
            else
            {
                deleteBtn.gameObject.SetActive(false);
                receiveBtn.gameObject.SetActive(true);
            }
        }
    }

    private void GetEnclosure(MailItem clickMailItem)
    {
        TrasformTool.ClearChildren(enclosure.content.transform);
        string stateMent = HashtableTool.GetVal<string>(clickMailItem.data, "appendix", null);

        // Each '|'-separated segment becomes one RewardItem, with name and count both resolved
        // from that segment by ZResTool; "a|b" yields two items.
        string[] resStrings = stateMent.Split(new char[] { '|' });
        for (int i = 0; i < resStrings.Length; i++)
        {
            string name = ZResTool.instance.GetEnclosureName(resStrings[i]);
            int count = ZResTool.instance.GetEnclosureCount(resStrings[i]);
            RewardItem temp = Instantiate(rewardItemTemp);
            temp.Load(name, count);
            temp.transform.SetParent(enclosure.content, false);
        }
    }

    /// <summary>
    /// 点击领取按钮
    /// </summary>
    private void OnClickReceiveBtn()
    {
        // Uses the currently selected row's id; the buttons are hidden until a row is selected.
        ZServer.instance.Call("GetMailPrize", GetMailPrize, HashtableTool.GetVal(currentMail.data, "id", 0));
    }

    private void GetMailPrize(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            // Updates the shared entry and redraws with flush, so the receive button is swapped
            // for delete.
            currentMail.data["readtype"] = 2;
            OnClickMailItem(currentMail,true);
        }
    }

    private void OnClickDeleteBtn()
    {
        ZServer.instance.Call("DelMail", DelMail, HashtableTool.GetVal(currentMail.data, "id", 0));
    }

    private void DelMail(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            // Removes the entry by reference and rebuilds every row.
            mailList.Remove(currentMail.data);
            LoadMails(mailList);
        }
    }
}
