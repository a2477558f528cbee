/*
 * Fills one friend row from a hashtable: the name text, a head sprite looked up by the roleid
 * value (0 when missing), and a send button that hides itself when clicked. Load never shows the
 * button again, so a hidden button stays hidden when the row is reloaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Object = UnityEngine.Object;

public class FriendTemp : MonoBehaviour
{
    public Text playerName;
    public Text gongGuoName;
    public Image rankIcon;
    public Image head;
    public Text point;
    public Text sentLabel;
    public Button sentBtn;
    
    public void Load(Hashtable data)
    {
        int roleId = HashtableTool.GetVal(data, "roleid", 0);
        playerName.text = HashtableTool.GetVal(data, "name", ((string)null));
        head.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId.ToString());
        sentBtn.onClick.RemoveListener(OnClickSentBtn);
        sentBtn.onClick.AddListener(OnClickSentBtn);
    }

    void OnClickSentBtn()
    {
        sentBtn.gameObject.SetActive(false);
    }
}
