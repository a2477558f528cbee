/*
 * Fills a main-skill card from a config row passed to LoadMainSkill and sets its level-up image
 * once. There is no subscription, so the caller must call LoadMainSkill again to refresh it. The
 * level comes from the player's merge info, or 0 when there is none. The image is shown animated
 * when the skill appears in GetCanUpSkillLvInfos, shown static when the player holds enough of all
 * four resources for the next level, and hidden otherwise. Clicks go to OnClick subscribers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeroMainSkill : MonoBehaviour,IPointerClickHandler
{
    public event CzfEvent<HeroMainSkill> OnClick;

    public Image skillIcon,frame;
    public Text lvLabel, skillCost, skillName;
    public Image skillCanLvUpImage;

    [System.NonSerialized]
    public Hashtable data;

    [System.NonSerialized]
    public int skillLv;

    [System.NonSerialized]
    public int skillId;

    [System.NonSerialized]
    public int modelId;

    public void LoadMainSkill(Hashtable config)
    {
        data = config;
        skillId = HashtableTool.GetVal<int>(config, "id");

        skillCost.text = HashtableTool.GetVal<int>(config, "cost").ToString();
        skillName.text = HashtableTool.GetVal<string>(config, "name");
        string icon = HashtableTool.GetVal<string>(config, "icon");
        int skillQuality = HashtableTool.GetVal<int>(config, "quality");
        skillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
        frame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "_" + skillQuality);

        Hashtable skillInfo = ZUserData.instance.GetUserMargeInfo(skillId);
        if (skillInfo == null)
        {
            skillLv = 0;
        }
        else
        {
            skillLv = HashtableTool.GetVal<int>(skillInfo, "skilllv"); 
        }

        lvLabel.text = skillLv.ToString();

        int canUpSkillCount = 0;
        HashSet<ZUserData.CanUpSkillLVStruct> cansSet = ZUserData.instance.GetCanUpSkillLvInfos();
        if (cansSet != null && cansSet.Count > 0)
        {
            foreach (var skillStruct in cansSet)
            {
                // The loop stops at the first matching entry, so canUpSkillCount is only ever 0 or
                // 1.
                if (skillStruct.skillID == skillId)
                {
                    canUpSkillCount++;
                    break;
                }
            }
        }
        if(canUpSkillCount>0)//优先显示待升级的技能信息
        {
            skillCanLvUpImage.GetComponent<AutoPunch>().canAnimation = true;
            skillCanLvUpImage.gameObject.SetActive(true);
        }
        else
        {
            // The next level is skillLv + 1; when there is no level data for it, the image is
            // hidden.
            Hashtable skillLvData = GamePara.GetSkillMargelv(skillId, skillLv + 1);
            if (skillLvData != null)
            {
                string lvCost = HashtableTool.GetVal<string>(skillLvData, "lvpucost2");
                // lvpucost2 must hold at least four '|'-separated numbers, read in order as
                // earchCost, waterCost, hotCost and windCost. For example, "10|20|30|40" needs
                // water (from "shui") of at least 20 and earch (from "di") of at least 10.
                int[] costs = ZMethodTool.Split<int>(lvCost, '|');
                int earchCost = costs[0];
                int waterCost = costs[1];
                int hotCost = costs[2];
                int windCost = costs[3];

                Hashtable userData = ZUserData.instance.GetUser();
                int water = HashtableTool.GetVal<int>(userData, "shui");
                int hot = HashtableTool.GetVal<int>(userData, "huo");
                int earch = HashtableTool.GetVal<int>(userData, "di");
                int wind = HashtableTool.GetVal<int>(userData, "feng");

                // All four amounts must be covered; being short on any one of them hides the
                // image.
                if (water >= waterCost && hot >= hotCost && earch >= earchCost && wind >= windCost)
                {
                    skillCanLvUpImage.GetComponent<AutoPunch>().canAnimation = false;
                    skillCanLvUpImage.gameObject.SetActive(true);
                }
                else
                {
                    skillCanLvUpImage.gameObject.SetActive(false);
                }
            }
            else
            {
                skillCanLvUpImage.gameObject.SetActive(false);
            }
        }
    }

	public void OnPointerClick (PointerEventData eventData)
    {
		if (OnClick != null)
        {
			OnClick (this);	
		}
	}
}
