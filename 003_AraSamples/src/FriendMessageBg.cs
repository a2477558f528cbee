/*
 * One row of the friend list, filled from a friend Hashtable, with buttons to delete the friend
 * and to like them once per calendar day. Both actions go to the server without a mask. On code 0,
 * delete raises OnDeleFriend and destroys the row, while like updates the Hashtable and calls Load
 * again to redraw.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FriendMessageBg : MonoBehaviour {
    public Image friendHead;
    public Text friendName;
    public Image rankImage;
    public Text rankName;
    public Image fansImage;
    public Text fansName;
    public Text fansCount;
    public Text stateText;
    public Button deleBtnBg;
    public Button zanBtnBg;
    public Button pkBtnBg;
    int friendId;


    public event CzfEvent<FriendMessageBg> OnDeleFriend;

    public Hashtable friendData;

    /// <summary>
    /// 转换其它页面数据显示
    /// </summary>
    /// <param name="friendData"></param>
    public void Load(Hashtable friendData)
    {
        this.friendData = friendData;
        string head = HashtableTool.GetVal<string>(friendData, "head");
        friendHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, head);
        friendName.text = HashtableTool.GetVal<string>(friendData, "name");
        fansCount.text = HashtableTool.GetVal<string>(friendData, "popularity");
        friendId = HashtableTool.GetVal<int>(friendData, "id");
        // Only the dates are compared, so a like at 23:59 yesterday enables the button today,
        // while a like at 00:01 today keeps it disabled.
        if (HashtableTool.GetVal<System.DateTime>(friendData, "lasteulogy").Date < System.DateTime.Now.Date)
        {
            zanBtnBg.interactable = true;
        }
        else {
            zanBtnBg.interactable = false;
        }
        // Load runs again after each like, so the listeners are removed before they are added to
        // avoid duplicates.
        deleBtnBg.onClick.RemoveListener(OnClickDeleBtnBg);
        deleBtnBg.onClick.AddListener(OnClickDeleBtnBg);
        zanBtnBg.onClick.RemoveListener(OnClickZanBtnBg);
        zanBtnBg.onClick.AddListener(OnClickZanBtnBg);
        Debug.Log(HashtableTool.ToJson(friendData));
    }
    void OnClickDeleBtnBg()
    {
        Debug.Log(friendId);
        ZServer.instance.CallWithoutMask("DeleteFriend", delegate(int arg1, object arg2)
        {
            if (arg1==0)
            {
                DeleteFriend();
            }
        }, friendId);
    }
    void DeleteFriend()
    {
        if (OnDeleFriend != null)
        {
            OnDeleFriend(this);
        }
        Destroy(gameObject);
    }
    void OnClickZanBtnBg()
    {
        Debug.Log(friendId);
        ZServer.instance.CallWithoutMask("FriendEulogy",delegate(int arg1, object arg2) {
            if (arg1==0)
            {
                // Writing the current time into lasteulogy makes the next Load disable the like
                // button, and popularity goes up by one, for example from 41 to 42.
                friendData["lasteulogy"] = System.DateTime.Now;
                friendData["popularity"] = HashtableTool.GetVal<int>(friendData, "popularity") + 1;
                Load(friendData);
            }
        }, friendId);
    }
}
