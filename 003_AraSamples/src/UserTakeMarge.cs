/*
 * Shows one skill slot. It reads the skill's template from GamePara.skillTemplate, sets the icon
 * from the skill atlas, and shows the user's level from GetUserMargeInfo's "skilllv", or 0 when
 * there is no record.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UserTakeMarge : MonoBehaviour
{
    /*合体技图片*/
    public Image margeIcon;
    /*背景框*/
    public Image margeFrame;
    /*背景*/
    public Image margeLvBg;
    /*等级*/
    public Text margeLvText;

	public void Load(int skillId,int roleLv)
    {
        Hashtable skill = GamePara.skillTemplate[skillId];
        int modelId = skill.GetVal<int>("modelid");
        string icon = skill.GetVal<string>("icon");
        // A skill whose id equals its modelid uses fixed frame and level sprites; every other
        // skill picks them by quality.
        if (skillId == modelId)
        {
            margeIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
            margeFrame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "652@2x");
            margeLvBg.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "73@2x");

            Hashtable data = ZUserData.instance.GetUserMargeInfo(modelId);
            int lv = 0;
            if (data != null)
            {
                lv = data.GetVal<int>("skilllv");
            }
            margeLvText.text = lv + "级";
        }
        else
        {
            margeIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
            Hashtable data = ZUserData.instance.GetUserMargeInfo(skillId);
            int lv = data == null ? 0 : data.GetVal<int>("skilllv");
            int quality = skill.GetVal<int>("quality");
            // E.g. quality 3 loads frame "3" and level background "3_".
            margeFrame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, quality.ToString());
            margeLvBg.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, quality+ "_");
            margeLvText.text = lv.ToString() + "级";
        }
    }
}
