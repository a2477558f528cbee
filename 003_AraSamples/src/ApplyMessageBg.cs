/*
 * One row of an incoming friend request. Load fills it from a request Hashtable and wires its
 * agree and refuse buttons, and each button sends the stored id to the server. When the server
 * returns code 0, the row raises OnDelete, passing true for agree and false for refuse, and then
 * destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ApplyMessageBg : MonoBehaviour {
    public Image applyHead;
    public Text applyName;
    public Image applyRankImage;
    public Text applyRankName;
    public Image applyFansImage;
    public Text applyFansName;
    public Text applyFansCount;
    public Text stateText;
    public Button agreeBtn;
    public Button refuseBtn;
    int friendId;
    public event CzfEvent<ApplyMessageBg, bool> OnDelete;

    public Hashtable applyData;

    /// <summary>
    /// Expects the keys head, name, popularity and id; id is kept in friendId for the later server
    /// calls.
    /// </summary>
    public void Load(Hashtable applyData)
    {
        this.applyData = applyData;
        string head = HashtableTool.GetVal<string>(applyData, "head");
        applyHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, head);
        applyName.text = HashtableTool.GetVal<string>(applyData, "name");
        applyFansCount.text = HashtableTool.GetVal<string>(applyData, "popularity");
        friendId = HashtableTool.GetVal<int>(applyData, "id");
        Debug.Log(friendId + HashtableTool.ToJson(applyData));
        agreeBtn.onClick.RemoveListener(OnClickAgreeBtn);
        agreeBtn.onClick.AddListener(OnClickAgreeBtn);
        refuseBtn.onClick.RemoveListener(OnClickRefuseBtn);
        refuseBtn.onClick.AddListener(OnClickRefuseBtn);
    }

    void OnClickAgreeBtn()
    {
        ZServer.instance.Call("AgreeFriend", delegate(int arg1, object arg2)
        {
            if (arg1 == 0)
            {
                Delete(true);
            }
        }, friendId);
    }

    void OnClickRefuseBtn()
    {
        ZServer.instance.Call("RefuseFriend", delegate (int arg1, object arg2)
        {
            if (arg1 == 0)
                Delete(false);
        }, friendId);
    }

    void Delete(bool isAgree)
    {
        // Listeners hear about the removal before Destroy runs, while applyData is still
        // reachable. A non-zero result leaves the row in place.
        if (OnDelete != null)
        {
            OnDelete(this, isAgree);
        }
        Destroy(gameObject);
    }
}
