/*
 * A friend list row that shows a head and a name from a Hashtable and deletes the friend through
 * the server. On code 0 it raises OnDeleteFriend and destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MyFriendTemp : MonoBehaviour {
    public Image bg;
    public Image playerHead;
    public Text playerName;
    public Image rankIcon;
    public Text point;
    public Text onLine;
    public Text outLine;
    public Button deleteBtn;
    public Sprite bg1;
    public Sprite bg2;
    int friendId;


    public event CzfEvent<MyFriendTemp> OnDeleteFriend;

    /// <summary>
    /// 转换其它页面数据显示
    /// </summary>
    /// <param name="friendData"></param>
    public void Load(Hashtable friendData)
    {
        // The id is read from the key firendid as spelled here, while the other friend rows in
        // this code read the key id.
        friendId = HashtableTool.GetVal<int>(friendData, "firendid");
        string head = HashtableTool.GetVal<string>(friendData, "head");
        playerHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, head);
        playerName.text = HashtableTool.GetVal<string>(friendData, "name");
        deleteBtn.onClick.RemoveListener(OnClickDeleBtn);
        deleteBtn.onClick.AddListener(OnClickDeleBtn);
    }

    void OnClickDeleBtn()
    {
        ZServer.instance.CallWithoutMask("DeleteFriend", delegate (int arg1, object arg2)
        {
            if (arg1 == 0)
            {
                OnDelete();
            }
        }, friendId);
    }
    /// <summary>
    /// This method is public, so an owner can remove the row directly; listeners run before
    /// Destroy.
    /// </summary>
    public void OnDelete()
    {
        if (OnDeleteFriend != null)
        {
            OnDeleteFriend(this);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Alternates backgrounds by parity: index 0 or 2 gets bg2, and index 1 or 3 gets bg1.
    /// </summary>
    public void BgByIndex(int index)
    {
        if (index%2==0)
        {
            bg.sprite = bg2;
        }
        else
        {
            bg.sprite = bg1;
        }
    }
}
