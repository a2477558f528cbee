/*
 * Fills a versus-screen player card from a user table and a formation table, and later shows that
 * player's loading percent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTemp : MonoBehaviour
{
    public Image rolebg;
    public Image rolepaint;

    public Image rankIcon;//段位图标
    public Text roleName;//角色名
    public Text playerName;
    public Text cupNum;//奖杯数

    public Text roleLv;//角色等级
    public Text request;//加载进度

    public Text title;

    public  void Load(Hashtable data,Hashtable formation)
    {
        // Each Load resets the progress label to "0%".
        this.request.text = 0 + "%";

        string info = HashtableTool.GetVal<string>(data, "info");
        // info is split on '|' and only the first number is used: as the cup count, the rank icon
        // key and the key for the tier title.
        int[] infos = ZMethodTool.Split<int>(info, '|');
        this.cupNum.text = infos[0].ToString();

        int roleId = HashtableTool.GetVal<int>(data, "roleid");
        this.roleLv.text = "Lv." + HashtableTool.GetVal<int>(formation, "rolelv");
        this.roleName.text = HashtableTool.GetVal<string>(GamePara.roleTemplate[roleId], "name");
        this.playerName.text = HashtableTool.GetVal<string>(data, "name");
        // Both sprites come from the HeroList atlas by role id: role 3 gives "bg3" for the
        // background and "3" for the painting.
        this.rolebg.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, "bg" + roleId);
        this.rolepaint.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, roleId.ToString());
        this.rankIcon.sprite = ZResTool.instance.GetRankIcon(infos[0]);
        this.rankIcon.SetNativeSize();
        this.title.text = HashtableTool.GetVal<string>(GamePara.GetDuanWeiConfig(infos[0]), "name");
        
    }

    public void SetProgress(int progress)
    {
        this.request.text = progress + "%";
    }
}
