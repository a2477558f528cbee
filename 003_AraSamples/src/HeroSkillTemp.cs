/*
 * Shows a skill slot that pairs a main skill, identified by the modelid of the loaded skill, with
 * an optional merged skill. Load fills the main side from the model's template and the player's
 * merge info. LoadMargeSkillInfo then fills or hides the merged side, and CheckCanLvUp sets the
 * merged-skill reminder. Next the name labels and background follow from the model's category, and
 * finally OnSkillIdChange is subscribed and run once. SelectedSkill, UnSelectedSkill and Animation
 * drive DOTween motion, with index staggering the merged-icon tween across cards; OnDestroy
 * removes the subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


public class HeroSkillTemp : MonoBehaviour,IPointerClickHandler
{
    public event CzfEvent<HeroSkillTemp> OnClick;

    public Image skillMainIcon, skillMargeIcon, skillFrame, selectBg, skillMargeFrame,costBg;
    public Image mainSkillLvUpRemind, margeSkillLvUpRemind;
    public Text skillMainLevel, skillMargeLevel, mainSkillCost, margeSkillCost,lvChinese;
    public Image skillNameBg,skillNameBgFrame;
    public Text skillName,skillNameFrame;
    public Image skillCanLvUpImage;

    [System.NonSerialized]
    public int selectSkillId;

    [System.NonSerialized]
    public int skillId;

    [System.NonSerialized]
    public int modelId;

    [System.NonSerialized]
    public int index;

    public Sprite nameBg1,nameBg2;

    public void Load(int skillId)
    {
        this.skillId = skillId;
        Hashtable skillTemplateConfig = GamePara.skillTemplate[skillId];

        modelId = HashtableTool.GetVal<int>(skillTemplateConfig, "modelid");

        // The icon, cost and frame on the main side come from the model's row rather than the
        // loaded skill's row.
        Hashtable skillInfo = GamePara.skillTemplate[modelId];
        string icon= HashtableTool.GetVal<string>(skillInfo, "icon");
        int cost = HashtableTool.GetVal<int>(skillInfo, "cost");
        int quality = HashtableTool.GetVal<int>(skillInfo, "quality");
        mainSkillCost.text = cost.ToString();
        skillMainIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
        skillFrame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "_" + quality);

        Hashtable userBattleInfo = ZUserData.instance.GetUserMargeInfo(modelId);
        // Without merge info for the model, the level text falls back to a fixed "1 级" string and
        // a log line is written.
        if(userBattleInfo==null)
        {
            Debug.Log("主技能等级服务端错误:"+modelId);
            skillMainLevel.text = "1 级";
        }
        else
        {
            skillMainLevel.text = HashtableTool.GetVal<int>(userBattleInfo, "skilllv").ToString() ;
        }

        // Order matters here. LoadMargeSkillInfo sets skillMargeLevel's color through Method, and
        // lvChinese copies that color just after, so swapping the two would copy the previous
        // color.
        LoadMargeSkillInfo(skillId,modelId);
        CheckCanLvUp();
        lvChinese.color = skillMargeLevel.color;

        Hashtable battleSkillConfig = GamePara.skillTemplate[modelId];
        skillNameBg.sprite = nameBg1;
        skillNameBgFrame.sprite = nameBg1;
        skillNameFrame.text= HashtableTool.GetVal<string>(battleSkillConfig, "name");
        skillName.text = HashtableTool.GetVal<string>(skillTemplateConfig, "name");
        //主技能名称底框
        int cate = HashtableTool.GetVal<int> (battleSkillConfig, "category");
        // Category 5 selects nameBg2 for the name background and any other category selects
        // nameBg1; skillNameBgFrame always keeps nameBg1.
        if (cate != 5) {			//非基础技能
            skillNameBg.sprite = nameBg1;
		} else {
            skillNameBg.sprite = nameBg2;
        }

        ZResTool.instance.OnSkillIdListChange -= OnSkillIdChange;
        ZResTool.instance.OnSkillIdListChange += OnSkillIdChange;
        OnSkillIdChange();
    }

    /// <summary>
    /// 参数改变时调用
    /// </summary>
    void OnSkillIdChange()
    {
        // Any id in ZResTool.skillIdList that shares this card's modelid hides the level-up image
        // outright. Only when there is none are the level-up entries with the same modelid counted
        // to decide whether to show it.
        int newSkillCount = 0;
        if (ZResTool.skillIdList != null && ZResTool.skillIdList.Count > 0)
        {
            foreach (int skillId in ZResTool.skillIdList)
            {
                Hashtable skillConfig = GamePara.GetSkillConfig(skillId);
                // This local modelId shadows the field, which is why the comparison uses
                // this.modelId.
                int modelId = HashtableTool.GetVal<int>(skillConfig, "modelid");
                if (modelId == this.modelId )
                {
                    newSkillCount++;
                }
            }
        }
        if (newSkillCount > 0)
        {
            skillCanLvUpImage.gameObject.SetActive(false);
        }
        else
        {
            int canUpSkillCount = 0;
            HashSet<ZUserData.CanUpSkillLVStruct> cansSet = ZUserData.instance.GetCanUpSkillLvInfos();
            if (cansSet != null && cansSet.Count > 0)
            {
                foreach (var skillStruct in cansSet)
                {
                    int broadcastId = HashtableTool.GetVal<int>(skillStruct.skillConfig, "modelid");
                    if(broadcastId==modelId)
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

    private void LoadMargeSkillInfo(int skillId,int modelId)
    {
        // A skillId that differs from its modelId marks a merged skill. If the player has no merge
        // info for it, neither ShowMarge nor HideMarge runs, so the merged widgets keep whatever
        // active state they already had.
        if (skillId!=modelId)
        {//有融合技能
            
            Hashtable userInfo = ZUserData.instance.GetUserMargeInfo(skillId);
            if (userInfo != null)
            {
                ShowMarge();

                Hashtable skillInfo = GamePara.GetSkillConfig(skillId);
                skillMargeLevel.text = HashtableTool.GetVal<int>(userInfo, "skilllv").ToString() ;
                skillMargeIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, HashtableTool.GetVal<string>(skillInfo, "icon"));
                int quality = HashtableTool.GetVal<int>(skillInfo, "quality");
                skillMargeFrame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "_" + quality.ToString());
                Method(quality);
                margeSkillCost.text = HashtableTool.GetVal<int>(skillInfo, "cost").ToString();
            }
        }
        else
        {
            HideMarge();
        }
    }

    private void ShowMarge()
    {
        skillMargeLevel.gameObject.SetActive(true);
        skillMargeIcon.gameObject.SetActive(true);
        skillMargeFrame.gameObject.SetActive(true);
        costBg.gameObject.SetActive(true);
    }

    private void HideMarge()
    {
        skillMargeLevel.gameObject.SetActive(false);
        skillMargeIcon.gameObject.SetActive(false);
        skillMargeFrame.gameObject.SetActive(false);
        costBg.gameObject.SetActive(false);
    }

    private void CheckCanLvUp()
    {
        // The reminder is cleared first so it shows only when the scan below finds a match.
        margeSkillLvUpRemind.gameObject.SetActive(false);

        // Walks every template for merged skills of this model, skipping the model itself, and
        // shows the reminder for the first one the player can level. Merge info and next-level
        // data must both exist, fragments must cover lvupcost, and coin must cover the gameConfig
        // entry keyed by quality and next level. For example, quality 2 at level 3 reads
        // "margeLvUpCost2_4".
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
				margeSkillLvUpRemind.gameObject.SetActive(true);
				break;
			}
		}
	}

	public void SelectedSkill () {
		// Unlike GeneralSkill, this card keeps no selection flag; only the highlight and the
		// 196/175 vertical tween change.
		selectBg.gameObject.SetActive (true);
		transform.DOLocalMoveY (196, 0.3f);
	}

	public void UnSelectedSkill() {
        ZSoundTool.instance.PlaySound("button_click03", ZSoundTool.SoundType.ui);
        selectBg.gameObject.SetActive (false);
		transform.DOLocalMoveY (175, 0.3f);
	}

	public void OnPointerClick (PointerEventData eventData)
    {
		if (OnClick != null)
        {
			OnClick (this); 
		}
	}

	/// <summary>
	/// 显示融合技能页面时，融合技能展开和融合技能归位的执行顺序控制
	/// </summary>
	/// <param name="isOpen">If set to <c>true</c> is open.</param>
	public void Animation(bool isOpen){
		// Killing earlier tweens on the icon stops repeated calls from stacking moves.
		skillMargeIcon.transform.DOKill ();
		// Each card waits index × 0.1 seconds, e.g. index 3 starts after 0.3 seconds, which gives
		// a staggered wave. When isOpen is true the tween is paused; otherwise it loops forever,
		// linear and back and forth, to local x 5 over one second.
		Tweener tweener = skillMargeIcon.transform.DOLocalMoveX (5f, 1)
			.SetDelay(index*0.1f);
		if (isOpen) {
			tweener.Pause ();
		} else {
			tweener.Play ();
			tweener.SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo);
		}
	}

	public void Method(int quality)
	{
		// Qualities 1, 2 and 3 each get their own level color; any other value, including 0, gets
		// the fourth color.
		if(quality==1)
		{
			skillMargeLevel.color =ZMethodTool.HexStringToColor("5BFF76FF");
		}
		else if(quality==2)
		{
            skillMargeLevel.color =ZMethodTool.HexStringToColor("11F1FFFF");
		}
		else if(quality==3)
		{
            skillMargeLevel.color =ZMethodTool.HexStringToColor("E38DFFFF");
		}
		else
		{
            skillMargeLevel.color =ZMethodTool.HexStringToColor("FFFF81FF");
		}
	}

    private void OnDestroy()
    {
        ZResTool.instance.OnSkillIdListChange -= OnSkillIdChange;
    }

}
