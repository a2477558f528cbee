/*
 * Shows one hero portrait in a selectable list with two skill badges. Load caches the hero
 * widget's skill panel and the badge parents and sets the head and selected sprites. For an owned
 * hero (data not null) it also shows the level and subscribes OnSkillIdChange, which stores
 * hasNewCount, hasUpCount and the counter texts. Update then shows each badge, every frame, only
 * while the skill panel is active and that badge's flag is set. Selected, UnSelected, JoinWar and
 * NoJoinWar drive DOTween effects; OnDestroy drops the subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class HeroTemp : MonoBehaviour, IPointerClickHandler
{
	public event CzfEvent<HeroTemp> OnClickHeroTemp;

    public Image heroHead;
    public Image heroSelected;
    public Transform joinTipImg;
    public Text heroLevel;
    public Image getMethodBg;//获取方式
    public Text getMethodLabel;//获取方式

    public Text skillCanLvUpCount;
    public Text skillNewCount;

    [System.NonSerialized]
    public int roleId;
	[System.NonSerialized]
	public Hashtable data;
    public bool isHave;
    public bool isJoinWar;

    public bool hasUpCount;
    public bool hasNewCount;
    public GameObject skillCanLvUpparent, skillNewparent;
    GameObject skillPanel;

    public void Load(int roleId,Hashtable data)
    {
        // Update reads skillPanel and both badge parents, which are assigned here, so Load must
        // run before the first Update.
        skillPanel = ZWidget<HeroWidget>.instance.skillPanel.gameObject;
        skillCanLvUpparent = skillCanLvUpCount.transform.parent.gameObject;
        skillNewparent = skillNewCount.transform.parent.gameObject;

        this.data = data;
        this.roleId = roleId;
        heroHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02,roleId.ToString());
        heroSelected.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId + "_1");
        if (data != null)
        {
            heroLevel.text = "Lv."+ HashtableTool.GetVal<int>(data, "lv");
            heroHead.material = null;
            isHave = true;
            getMethodBg.gameObject.SetActive(false);
            //检查是否有可升级技能
            ZResTool.instance.OnSkillIdListChange -= OnSkillIdChange;
            ZResTool.instance.OnSkillIdListChange += OnSkillIdChange;
            OnSkillIdChange();
        }
        else
        {
            // An unowned hero is grayed and shows how to get it. It never subscribes, so its badge
            // flags are not updated by this card.
            heroLevel.gameObject.SetActive(false);
            heroHead.material = ZResTool.instance.uiGray;
            isHave = false;
            getMethodBg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 参数改变时调用
    /// </summary>
    void OnSkillIdChange()
    {
        int newSkillCount = 0;
        if (ZResTool.skillIdList != null && ZResTool.skillIdList.Count > 0)
        {
            foreach (int skillId in ZResTool.skillIdList)
            {
                Hashtable skillConfig = GamePara.GetSkillConfig(skillId);
                int curRoleId = HashtableTool.GetVal<int>(skillConfig, "roleid");
                if (curRoleId == roleId)
                {
                    newSkillCount++;
                }
            }
        }
        // New skills outrank level-ups: any new id for this roleId sets hasNewCount and clears
        // hasUpCount. Otherwise the level-up count is shown, and its text is written even when it
        // is 0.
        if (newSkillCount > 0)
        {
            hasUpCount = false;
            hasNewCount = true;
            skillNewCount.text = newSkillCount.ToString();
        }
        else
        {
            hasNewCount = false;
            int canUpSkillCount = 0;
            HashSet<ZUserData.CanUpSkillLVStruct> cansSet = ZUserData.instance.GetCanUpSkillLvInfos();
            if (cansSet != null && cansSet.Count > 0)
            {
                foreach (var skillStruct in cansSet)
                {
                    if (skillStruct.roleID == roleId)
                    {
                        canUpSkillCount++;
                    }
                }
            }
            skillCanLvUpCount.text = canUpSkillCount.ToString();
            if (canUpSkillCount > 0)
            {
                hasUpCount = true;
            }
            else
            {
                hasUpCount = false;
            }
        }
    }

    void Update()
    {
        // Comparing first avoids calling SetActive every frame when nothing has changed.
        if(skillCanLvUpparent.activeSelf!=(skillPanel.activeSelf&&hasUpCount))
        {
            skillCanLvUpparent.SetActive(skillPanel.activeSelf && hasUpCount);
        }
        if (skillNewparent.activeSelf != (skillPanel.activeSelf&&hasNewCount))
        {
            skillNewparent.SetActive(skillPanel.activeSelf && hasNewCount);
        }

        if(skillCanLvUpparent.activeSelf)
        {
            // Dividing by the parent's scale keeps the badge's on-screen size while the parent's
            // scale tweens; for example, a parent at scale 1.25 gives the badge 0.8.
            skillCanLvUpparent.transform.localScale = new Vector3(1 / skillCanLvUpparent.transform.parent.localScale.x, 1 / skillCanLvUpparent.transform.parent.localScale.y, 1 / skillCanLvUpparent.transform.parent.localScale.z);
        }
        if (skillNewparent.activeSelf)
        {
            skillNewparent.transform.localScale = new Vector3(1 / skillNewparent.transform.parent.localScale.x, 1 / skillNewparent.transform.parent.localScale.y, 1 / skillNewparent.transform.parent.localScale.z);
        }
    }

    public void OnPointerClick (PointerEventData eventData)
    {
		if (OnClickHeroTemp != null) {
			OnClickHeroTemp (this); 
		}
	}

	public void Selected()
	{
		heroHead.gameObject.SetActive (false);
		// heroSelected appears and the level color changes when the 0.3-second OutBack scale tween
		// starts, not at the moment of the call.
		transform.DOScale (Vector3.one * 1.25f, 0.3f).SetEase (Ease.OutBack).OnStart (() => {
			heroSelected.gameObject.SetActive(true);
			heroLevel.color = ZMethodTool.HexStringToColor("663718FF");
		});
	}

	public void UnSelected()
	{
        // Here only deselection plays the toggle sound, whereas HeroSkinTemp plays it on
        // selection.
        ZSoundTool.instance.PlaySound("buttonToggle_click",ZSoundTool.SoundType.ui);
        heroSelected.gameObject.SetActive (false); 
		heroHead.gameObject.SetActive (true);
		heroLevel.color = ZMethodTool.HexStringToColor("E5FFFDFF");
		transform.DOScale (Vector3.one, 0.3f);
	}

	public void JoinWar(){
        isJoinWar = true;
        joinTipImg.gameObject.SetActive (true);
		// The join tip pops to 1.2 over 0.2 seconds, then settles back to 1 over another 0.2
		// seconds.
		joinTipImg.transform.DOScale (Vector3.one*1.2f, 0.2f).OnComplete (() => {
			joinTipImg.transform.DOScale (Vector3.one, 0.2f);
		});
	}

	public void NoJoinWar(){
        isJoinWar = false;
        joinTipImg.gameObject.SetActive (false);
        // A zero-length tween puts the tip's scale back to 1, so the next JoinWar pops from its
        // normal size.
        joinTipImg.DOScale(Vector3.one, 0);
	}

    private void OnDestroy()
    {
        // This also runs for unowned heroes that never subscribed; removing an absent handler has
        // no effect.
        ZResTool.instance.OnSkillIdListChange -= OnSkillIdChange;
    }
}
