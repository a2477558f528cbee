/*
 * Fills a skill fragment card from the skill template table: the icon comes from the skill atlas,
 * the frame is chosen by quality, and it shows the name and fragment count. Each load restarts the
 * card's particle effect.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 技能碎片模板
/// </summary>
public class MargeTemplate : MonoBehaviour
{
    public Image skillIcon;//技能图标
    public Image skillOut;//技能外框
    public Text skillName;//技能名字
    public Text chips;//技能数量

    public ParticleSystem eff;//特效

    [NonSerialized]
    public int skillId;//技能id

    public void Load(int skillId, int chipsNum)
    {
        this.skillId = skillId;

        // Stopping before playing restarts the particles from the beginning, even if a previous
        // Load left them running.
        eff.Stop();
        eff.Play();

        Hashtable skillData = GamePara.skillTemplate[skillId];
        string icon = HashtableTool.GetVal<string>(skillData, "icon", null);
        int quality = HashtableTool.GetVal<int>(skillData, "quality", 0);
        string skillName = HashtableTool.GetVal<string>(skillData, "name", null);
        skillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
        this.skillName.text = skillName;
        // The frame sprite name is an underscore plus the quality, so quality 3 looks up "_3".
        skillOut.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "_" + quality);
        chips.text = chipsNum.ToString();
    }
}
