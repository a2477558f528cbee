/*
 * Shows one general skill card and its badges. Load reads the skill's template row and the
 * player's merge info into the icon, quality frame, cost, name and level labels. It then
 * subscribes OnSkillIdChange to ZResTool.instance.OnSkillIdListChange and runs it once, so the
 * badges are current from the start. The handler chooses between the new-skill tip and the
 * level-up image using shared lists, not this card's skillId, so every card of this type shows the
 * same badges. SelectedSkill and UnSelectedSkill set the selection flag, the highlight and a short
 * vertical tween; clicks go to OnClick subscribers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GeneralSkill : MonoBehaviour, IPointerClickHandler
{
    public event CzfEvent<GeneralSkill> OnClick;

    public Image skillIcon, skillFrame, selectBg, skillRemind;
    public Text skillLevel, costLabel, skillName;
    public Image getNewSkillTip;
    public Image skillCanLvUpImage;
    public Text lvChinese;

    [System.NonSerialized]
    public int selectSkillId;

    [System.NonSerialized]
    public int skillId;

    [System.NonSerialized]
    public int modelId;

    [System.NonSerialized]
    public int index;

    public bool isSelect;

    public void Load(int skillId)
    {
        this.skillId = skillId;
        // Indexing the template table assumes skillId is present; the frame sprite name is "_"
        // plus the quality, e.g. quality 3 gives "_3".
        Hashtable skillInfo = GamePara.skillTemplate[skillId];

        int quality = HashtableTool.GetVal<int>(skillInfo, "quality");
        modelId = HashtableTool.GetVal<int>(skillInfo, "modelid");
        string icon = HashtableTool.GetVal<string>(skillInfo, "icon");
        skillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
        skillFrame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "_" + quality);
        costLabel.text = HashtableTool.GetVal<string>(skillInfo, "cost");
        skillName.text = HashtableTool.GetVal<string>(skillInfo, "name");
        Hashtable userBattleInfo = ZUserData.instance.GetUserMargeInfo(skillId);

        // With merge info, lvChinese takes the level label's color; without it the level falls
        // back to the "Lv.1" text and lvChinese keeps its current color.
        if (userBattleInfo != null)
        {
            skillLevel.text = HashtableTool.GetVal<int>(userBattleInfo, "skilllv").ToString();
            lvChinese.color = skillLevel.color;
        }
		else
		{
			Debug.Log("通用技能data数据为空:" + skillId);
			skillLevel.text = "Lv.1";
		}

        // Removing before adding keeps a single subscription when Load runs again on the same
        // card, so the handler does not fire twice per change.
        ZResTool.instance.OnSkillIdListChange -= OnSkillIdChange;
        ZResTool.instance.OnSkillIdListChange += OnSkillIdChange;
        OnSkillIdChange();
    }

    /// <summary>
    /// 参数改变时调用
    /// </summary>
    void OnSkillIdChange()
    {
        // A new skill outranks a level-up: any category-5 id in ZResTool.skillIdList shows
        // getNewSkillTip and hides the level-up image. Only when there is none are the level-up
        // entries counted, again only those with category 5.
        int newSkillCount = 0;
        if (ZResTool.skillIdList!=null&&ZResTool.skillIdList.Count>0)
        {
            foreach (int skillId in ZResTool.skillIdList)
            {
                Hashtable skillConfig = GamePara.GetSkillConfig(skillId);
                int category = HashtableTool.GetVal<int>(skillConfig, "category");
                if (category == 5)
                {
                    newSkillCount++;
                }
            }
        }
        if (newSkillCount > 0)
        {
            getNewSkillTip.gameObject.SetActive(true);
            skillCanLvUpImage.gameObject.SetActive(false);
        }
        else
        {
            getNewSkillTip.gameObject.SetActive(false);
            int canUpSkillCount = 0;
            HashSet<ZUserData.CanUpSkillLVStruct> cansSet = ZUserData.instance.GetCanUpSkillLvInfos();
            if (cansSet != null && cansSet.Count > 0)
            {
                foreach (var skillStruct in cansSet)
                {
                    int category = HashtableTool.GetVal<int>(skillStruct.skillConfig, "category");
                    if (category == 5)
                    {
                        canUpSkillCount++;
                    }
                }
            }
            if (canUpSkillCount > 0)
            {
                skillCanLvUpImage.gameObject.SetActive(true);
            }
            else
            {
                skillCanLvUpImage.gameObject.SetActive(false);
            }
        }
    }

	private void CheckCanLvUp() {
		skillRemind.gameObject.SetActive (false);
		
		foreach (Hashtable config in GamePara.skillTemplate.Values) {
			int cSkillId = HashtableTool.GetVal<int>(config,"id");
			int cModelId = HashtableTool.GetVal<int>(config,"modelid");
			if (cModelId == modelId && cSkillId != modelId) {
				Hashtable cSkillInfo = ZUserData.instance.GetUserMargeInfo(cSkillId);
				if(cSkillInfo == null){
					continue;
				}
				int curfragment = HashtableTool.GetVal<int>(cSkillInfo,"fragments");
				int curLv = HashtableTool.GetVal<int>(cSkillInfo,"skilllv");
				Hashtable sLvData = GamePara.GetSkillMargelv (cSkillId,curLv + 1);
				if(sLvData == null){
					continue;
				}
				int costFg = HashtableTool.GetVal<int>(sLvData,"lvupcost");
				if(costFg > curfragment){
					continue;
				}
				Hashtable skillTemplate = GamePara.GetSkillConfig(cSkillId);
				int quality = HashtableTool.GetVal<int>(skillTemplate,"quality");
				string qKey = "margeLvUpCost" + quality + "_" + (curLv + 1);
				int qCost = HashtableTool.GetVal<int>(GamePara.gameConfig,qKey);
				int holdQu = HashtableTool.GetVal<int>(ZUserData.instance.GetUser(),"coin");
				if(qCost > holdQu){
					continue;
				}

				skillRemind.gameObject.SetActive (true);
				break;
			}
		}
	}

	public void SelectedSkill () {
        isSelect = true;
		selectBg.gameObject.SetActive (true);
		// The card rises to local y 196 over 0.3 seconds; UnSelectedSkill returns it to 175, and
		// isSelect records which of the two ran last.
		transform.DOLocalMoveY (196, 0.3f);
	}

	public void UnSelectedSkill() {
        isSelect = false;
        // Only deselection plays the click sound.
        ZSoundTool.instance.PlaySound("button_click03", ZSoundTool.SoundType.ui);
        selectBg.gameObject.SetActive (false);
		transform.DOLocalMoveY (175, 0.3f);
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		// With no subscriber a click does nothing.
		if (OnClick != null) {
			OnClick (this); 
		}
	}

    private void OnDestroy()
    {
        // Without this, ZResTool.instance would keep calling OnSkillIdChange after the card is
        // destroyed, and the handler would touch its destroyed images.
        ZResTool.instance.OnSkillIdListChange -= OnSkillIdChange;
    }
}
