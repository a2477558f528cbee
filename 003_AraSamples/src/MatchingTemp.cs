/*
 * Fills the matching card from the local user only. The name comes from the user record. The hero
 * background, painting, name and level come from the current formation's roleid. The cup count,
 * rank icon and rank name come from the first '|' field of fight_1v1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MatchingTemp : MonoBehaviour
{
    public Image rolebg;
    public Image rolepaint;
    public Image rankIcon;
    public Text rankText;
    public Text roleName;
    public Text playerName;
    public Text cupNum;
    public Text roleLv;
    public void Load()
    {
        Hashtable userData = ZUserData.instance.GetUser();
        playerName.text = HashtableTool.GetVal<string>(userData, "name", null);
        Hashtable formationData = ZUserData.instance.GetCurrentFormation();
        // roleid defaults to 0 when the formation has none, and that 0 is still used for every
        // lookup below.
        int roleId = HashtableTool.GetVal(formationData, "roleid", 0);

        rolebg.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, "bg" + roleId);
        rolepaint.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, roleId.ToString());

        roleName.text = HashtableTool.GetVal<string>(GamePara.roleTemplate[roleId], "name", null);
        roleLv.text = "Lv." + "" + ZUserData.instance.GetRoleLv(roleId);
        string fight_1v1 = HashtableTool.GetVal<string>(userData, "fight_1v1", null);
        int[] arr = ZMethodTool.Split<int>(fight_1v1, '|');
        this.cupNum.text = arr[0].ToString();
        this.rankIcon.sprite = ZResTool.instance.GetRankIcon(arr[0]);
        this.rankIcon.SetNativeSize();
        int duanWeiLv = arr[0];
        this.rankText.text = HashtableTool.GetVal<string>(GamePara.GetDuanWeiConfig(duanWeiLv), "name", null);

    }

}
