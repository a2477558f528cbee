/*
 * Fills a player entry with a head sprite chosen by role id, the account name and the level, and
 * keeps the role's id.
 */
using UnityEngine.UI;
using UnityEngine;

public class TopPlayer : MonoBehaviour {

    public Image head;
    public Text playerName;
    public Text level;

    [System.NonSerialized]
    public int id;

    public void Load(RoleController role) {
        id = role.id;
        head.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.PlayerHead, role.roleId.ToString());
        // Names longer than four characters are cut to four plus "..", so a six-character name
        // shows its first four and two dots.
        if (role.accountName.Length>4)
        {
            playerName.text = role.accountName.Substring(0,4)+"..";
        }
        else
        {
            playerName.text = role.accountName;
        }

        level.text = "Lv." + role.lv;
    }

}
