/*
 * Shows one skill icon, looked up by skill id in the skill config and loaded from the skill atlas.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RoleSkillTemp : MonoBehaviour {
    public Image skillIcon;

    public void Load(int skillId)
    {
        Hashtable skill = GamePara.GetSkillConfig(skillId);     
        skillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, HashtableTool.GetVal<string>(skill, "icon"));
    }
}
