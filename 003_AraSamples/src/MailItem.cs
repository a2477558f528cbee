/*
 * Renders one mailbox row from a mail Hashtable: the title, a yyyy-MM-dd date, and an unread or
 * read marker chosen by readtype. Clicks are raised through the OnClick event, and Select and
 * UnSelect toggle the highlight image.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MailItem : MonoBehaviour
{
    public Button mailBtn;
    public Text title;
    public Text time;
    public Image readNo;
    public Image selectAready;
    public Image alreadyReady;

    public Hashtable data;

    public event CzfEvent<MailItem> OnClick;
    /// <summary>
    /// Callable repeatedly on the same row, as MailDialog does after marking it read. Any readtype
    /// other than 0 shows the read marker, including the claimed state.
    /// </summary>
    public void Load(Hashtable data)
    {
        this.data = data;
        int temp = HashtableTool.GetVal(data, "readtype", 0);
        if (temp == 0)
        {
            readNo.gameObject.SetActive(true);
            alreadyReady.gameObject.SetActive(false);
        }
        else
        {
            readNo.gameObject.SetActive(false);
            alreadyReady.gameObject.SetActive(true);
        }
        title.text = HashtableTool.GetVal<string>(data, "title", null);
        time.text = HashtableTool.GetVal(data, "createtime", new DateTime()).ToString("yyyy-MM-dd");

        // Remove-then-add keeps a single click listener across repeated Load calls.
        mailBtn.onClick.RemoveListener(MailBtnOnClick);
        mailBtn.onClick.AddListener(MailBtnOnClick);
    }

    private void MailBtnOnClick()
    {
        // The null check covers a row with no subscribers.
        if (OnClick != null)
        {
            OnClick(this);
        }
    }

    public void Select()
    {
        selectAready.gameObject.SetActive(true);
    }

    public void UnSelect()
    {
        selectAready.gameObject.SetActive(false);
    }
}
