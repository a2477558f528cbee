/*
 * Fills a hero panel for a role id. The radar sprite pops in and HP is computed from the
 * template's inithp and the role's level, then floored. Move speed, the signature skill's name,
 * description and icon follow. A skill without an icon throws. Animation and BackAnimation slide
 * the panel to fixed x positions, and MargeAttributesSetPos lays out the Attributes entries in two
 * columns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class RoleInfo : MonoBehaviour {

    public AttributesTemp attribute;
    public RectTransform tempPos;
	public Text atkLabel,ctrlLabel,MigLabel,supLabel,defLabel,hpVal,moveVal,nameLabel;
    public Image bigSkillIcon;
	public Text skillInfoLabel;
	public Image radarImg;
	public RadarChart radar;

    private List<MargeAttributesTemp> Attributes = new List<MargeAttributesTemp>();

    public void Load(int roleId)
	{
		radarImg.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, "Rarda" + roleId);
		// A zero-duration tween snaps the scale to zero before the half-second grow.
		radarImg.rectTransform.DOScale(Vector3.zero, 0);
		radarImg.rectTransform.DOScale(Vector3.one, 0.5f);

        Hashtable user=ZUserData.instance.GetRole(roleId);
        Hashtable config=GamePara.GetRoleTemplate(roleId);

        // Throws if the role or template lookup returns null.
        float roleHp=GamePara.GetRoleHp(config.GetVal<int>("inithp"),user.GetVal<int>("lv"));
        hpVal.text = Mathf.Floor(roleHp).ToString();
		moveVal.text = config.GetVal<string>("movespeed");

		int skillId=config.GetVal<int>("bigskill");
        Hashtable skillValue=GamePara.GetSkillConfig(skillId);
        nameLabel.text=skillValue.GetVal<string>("name");
        skillInfoLabel.text=skillValue.GetVal<string>("describe");

        string icon = skillValue.GetVal<string>("icon");
        // An empty icon name throws with the skill id rather than showing a blank icon.
        if(StringTool.IsNullOrEmpty(icon))
        {
            throw new System.Exception("技能没有设置图标,skillid:" + skillId);
        }
        bigSkillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon); ;
    }

	public void Animation()
	{
		transform.DOLocalMoveX(115, 0.8f).SetEase(Ease.OutBack);
	}

	public void BackAnimation()
	{
		// Zero duration snaps the panel straight back to x 667, ready for the next slide-in.
		transform.DOLocalMoveX(667, 0);
	}

    /// <summary>
    /// Places entries two per row at x 22 and 193, each row 30 units (24 plus 6) below the last.
    /// </summary>
    void MargeAttributesSetPos()
    {
        // 排版位置
        float StartPointX = 22f;
        float StartPointX2 = 193f;
        float StartPointY = -4f;
        float JianJu = 6f;
        float AttributesHeight = 24f;
        float tempWidth = tempPos.GetComponent<RectTransform>().sizeDelta.x;
        float margeAttributesStartY = StartPointY;
        float baseX = StartPointX;
        for (int i = 0; i < Attributes.Count; i++)
        {
            float length = Attributes[i].GetLength();
            float current = baseX + length;
            // An entry that would run past tempWidth starts a new row at x 22. With width 300, an
            // entry of length 150 at x 193 ends at 343 and wraps.
            if (current > tempWidth)
            {
                margeAttributesStartY = margeAttributesStartY - AttributesHeight - JianJu;
                baseX = StartPointX;
            }
            Attributes[i].transform.localPosition = new Vector2(baseX, margeAttributesStartY);
            // After the left column the next entry goes right; after the right column a new row
            // begins.
            if (baseX == StartPointX)
            {
                baseX = StartPointX2;
            }
            else
            {
                margeAttributesStartY = margeAttributesStartY - AttributesHeight - JianJu;
                baseX = StartPointX;
            }
        }
    }
}
