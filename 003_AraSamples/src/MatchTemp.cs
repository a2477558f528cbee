/*
 * Fills one player card for the match screen. With null data it shows only the tip image and
 * label. Otherwise it shows the name, head and cup/rank from the given hashtable. The hero, skills
 * and big skill come from the local user's current formation and role list, whichever hashtable
 * was passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchTemp : MonoBehaviour
{
    public UseSkillTemp useSkillTemp;
    public Transform tempPos;
    public Image generalIcon;
    public Image frame;
    public Text skillCost;
    public Text skillLv;


    public Image tipImg;
    public Text tipLabel;

    public Text playerName;
    public Image rankIcon;
    public Image leaderIcon;
    public Image head;
    public Text cupNum;
    public Text bigSkillName;
    public Text rankText;
    public Text roleLv;
    public Text roleName;

    public Image heroPaint;
    public Image herobg;
    public Image bigSkillIcon;
    public Transform bg;
    public void Load(Hashtable userData)
    {
        if (userData == null)
        {
            bg.gameObject.SetActive(false);
            tipImg.gameObject.SetActive(true);
            tipLabel.gameObject.SetActive(true);
        }
        else
        { 
            bg.gameObject.SetActive(true);
            tipImg.gameObject.SetActive(false);
            tipLabel.gameObject.SetActive(false);
            playerName.text = HashtableTool.GetVal<string>(userData, "name", null);
            //老玩家头像
            int head = HashtableTool.GetVal<int>(userData, "head", 0);
            this.head.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.PlayerHead, head.ToString());

            // The formation comes from ZUserData rather than from userData, so a card for another
            // player would still show the local user's hero and skills.
            Hashtable formationData = ZUserData.instance.GetCurrentFormation();
            int roleId = HashtableTool.GetVal(formationData, "roleid", 0);

            herobg.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, "bg" + roleId);
            heroPaint.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, roleId.ToString());
            List<Hashtable> heroesData = ZUserData.instance.GetAllRoles();
            // Sets the level and name for each role whose roleid matches; when none matches, both
            // texts keep their earlier values.
            for (int i = 0; i < heroesData.Count; i++)
            {
                if (HashtableTool.GetVal<int>(heroesData[i], "roleid", 0) == roleId)
                {
                    roleLv.text = "Lv." + "" + HashtableTool.GetVal<int>(heroesData[i], "lv", 0);
                    roleName.text = HashtableTool.GetVal<string>(GamePara.roleTemplate[roleId], "name", null);
                }
            }
            // skills is a comma list whose first id is the general skill, shown in its own slot;
            // each remaining id gets a UseSkillTemp. For "101,202,303" the slot shows 101, and two
            // temps load 202 and 303.
            int[] skillsId = ZMethodTool.Split<int>(HashtableTool.GetVal<string>(formationData, "skills", null), ',');
            TrasformTool.ClearChildren(tempPos);
            for (int i = 1; i < skillsId.Length; i++)
            {
                UseSkillTemp temp = Instantiate(useSkillTemp);
                temp.transform.SetParent(tempPos, false);
                temp.Load(skillsId[i]);
            }
            Hashtable generalSkill_config = GamePara.skillTemplate[skillsId[0]];
            string icon = HashtableTool.GetVal<string>(generalSkill_config, "icon", null);
            this.generalIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
            int quality = HashtableTool.GetVal<int>(generalSkill_config, "quality", 0);
            // The frame sprite name is an underscore plus the quality; for example, quality 3
            // gives "_3".
            string AtlasName = "_" + quality;
            int cost = HashtableTool.GetVal<int>(generalSkill_config, "cost", 0);
            skillCost.text = cost.ToString();
            frame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, AtlasName);
            // The displayed skill level comes from the user's own data for the general skill, and
            // is 0 when absent.
            Hashtable generalSkill_user = ZUserData.instance.GetUserMargeInfo(skillsId[0]);
            int currSkill_Lv = HashtableTool.GetVal<int>(generalSkill_user, "skilllv", 0);
            skillLv.text = "Lv." + currSkill_Lv;
            
            int bigSkillId = GamePara.GetBigSkillId(roleId);
            Hashtable bigSKillConfig = GamePara.skillTemplate[bigSkillId];
            bigSkillName.text = HashtableTool.GetVal<string>(bigSKillConfig, "name", ((string)null));
            string bigSkillIconName = HashtableTool.GetVal<string>(bigSKillConfig, "icon", null);
            bigSkillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, bigSkillIconName);

            string fight_1v1 = HashtableTool.GetVal<string>(userData, "fight_1v1", null);
            // Only the first '|' field of fight_1v1 is used: as the cup count, as the rank icon
            // key and as the level passed to GetDuanWeiConfig.
            int[] arr = ZMethodTool.Split<int>(fight_1v1, '|');
            this.cupNum.text = arr[0].ToString();
            this.rankIcon.sprite = ZResTool.instance.GetRankIcon(arr[0]);
            this.rankIcon.SetNativeSize(); int duanWeiLv = arr[0];
            this.rankText.text = HashtableTool.GetVal<string>(GamePara.GetDuanWeiConfig(duanWeiLv), "name", null);
        }
    }
}
