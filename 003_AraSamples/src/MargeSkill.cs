/*
 * Fills one skill card from a skill config Hashtable and the player's saved record for that skill,
 * then handles taps on it. LoadMargeSkill sets the quality sprites and colours, then branches on
 * margeLv. Level 0 greys the card and shows fragment progress. A higher level shows the use button
 * unless IsUsing is set, and picks the upgrade hint from ZResTool.skillIdList, the can-upgrade
 * list or a four-material cost check. The activate button runs a coroutine that calls the server,
 * refreshes the cached user data, reloads the card from the stored data and raises ClickUseBtn02.
 * UseMargeSkill and UnUseMargeSkill set IsUsing, which the next LoadMargeSkill reads.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MargeSkill : MonoBehaviour, IPointerClickHandler, IComparable<MargeSkill> {

	public Image margeSkillIcon;
	public Image margeSkillOut;
	public Image selectBg;
	public Image margeChipsSlider;
	public Image margeCanLvUpTip;
	public Image usingImg;
	public Image bg;
	public Image qualityLogo;
	public Image chipSliderBg;
	public Image getSkillTipImg;


	public Text margeLevel;
	public Text chipsNum;
	public Text margeName;
	public Text lvChinese;
	public Image costBg;
	public Text cost;
	public Outline outline;
	public Text noHaveSkill;
	public Button useBtn;
	public Button activeBtn;
	public Image noActiveImg;
	/// <summary>
	/// Read by LoadMargeSkill to hide useBtn on a card already in use, so set it before reloading.
	/// </summary>
	public bool IsUsing;

	[NonSerializedAttribute]
	public int margeLv, fragmentUser, fragmentUpNeed, skillId, modelId;
	[NonSerialized]
	public Hashtable data;//当前技能数据
	[NonSerialized]
	public int category;

	private int quality;
	private Hashtable lvData;//技能等级数据

	/// <summary>
	/// Raised when the card body is tapped; also gates the RemoveSkillId call in OnPointerClick.
	/// </summary>
	public event CzfEvent<MargeSkill> OnClick;

	/// <summary>
	/// Raised by the use button and again after activation, with this card as the argument.
	/// </summary>
	public event CzfEvent<MargeSkill> ClickUseBtn02;

	void Start()
	{
		// Removing before adding keeps a single runtime registration of each handler.
		useBtn.onClick.RemoveListener(OnClickUseBtn);
		useBtn.onClick.AddListener(OnClickUseBtn);

		activeBtn.onClick.RemoveListener(OnClickActiveBtn);
		activeBtn.onClick.AddListener(OnClickActiveBtn);
	}

	public void LoadMargeSkill(Hashtable config)
	{
		// Stored before the null check, so a null config also clears data and leaves the visuals
		// untouched.
		this.data = config;
		if (config == null)
		{
			Debug.LogError("没有数据!!!");
			return;
		}
		category = config.GetVal<int>("category", 0);
		// Reset before branching; only an unlocked skill found in skillIdList turns it back on.
		getSkillTipImg.gameObject.SetActive(false);
		margeSkillOut.gameObject.SetActive(true);
		margeLevel.gameObject.SetActive(true);
		margeChipsSlider.gameObject.SetActive(true);
		chipsNum.gameObject.SetActive(true);
		modelId = config.GetVal<int>("modelid", 0);
		skillId = config.GetVal<int>("id", 0);
		margeName.text = config.GetVal<string>("name");
		quality = config.GetVal<int>("quality", 0);
		// Sets margeLevel's colour, which lvChinese then copies, so this must run first.
		Method(quality);
		cost.text = config.GetVal<int>("cost", 0).ToString();
		margeSkillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, config.GetVal<string>("icon"));
		// Sprite names come from quality, e.g. quality 2 gives "_2", "002", "bg2" and "_02".
		margeSkillOut.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "_" + quality);
		qualityLogo.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "00" + quality);
		bg.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "bg" + quality);
		usingImg.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "_0" + quality);

	    lvData = ZUserData.instance.GetUserMargeInfo(this.skillId);

		// No saved record is treated as locked with zero fragments.
		if (lvData == null)
		{
			this.fragmentUser = 0;this.margeLv = 0;
		}
		else
		{
			this.fragmentUser = lvData.GetVal<int>("fragments", 0);this.margeLv = lvData.GetVal<int>("skilllv", 0);
		}
		margeLevel.text = margeLv.ToString();
		lvChinese.color = margeLevel.color;
		if (margeLv == 0)
		{
			margeSkillIcon.material = ZResTool.instance.uiGray;
			margeSkillOut.material = ZResTool.instance.uiGray;
			bg.material = ZResTool.instance.uiGray;
			costBg.material = ZResTool.instance.uiGray;
			cost.color = ZMethodTool.HexStringToColor("ffffffff");
			outline.effectColor = ZMethodTool.HexStringToColor("572300FF");
			cost.GetComponent<Shadow>().enabled = false;
			margeLevel.gameObject.SetActive(false);
			useBtn.gameObject.SetActive(false);
			activeBtn.gameObject.SetActive(true);
			margeCanLvUpTip.gameObject.SetActive(false);
			chipSliderBg.gameObject.SetActive(true);
			// With the requirement fixed at 1, zero fragments show an empty bar and "0/1", and any
			// fragment fills it.
			fragmentUpNeed = 1;
			margeChipsSlider.fillAmount = fragmentUser * 1f / fragmentUpNeed;
			chipsNum.text = fragmentUser + "/" + fragmentUpNeed;
			noActiveImg.gameObject.SetActive(true);
		}
		else
		{
			noActiveImg.gameObject.SetActive(false);
			cost.color = ZMethodTool.HexStringToColor("FFFFA3FF");
			outline.effectColor = ZMethodTool.HexStringToColor("060505FF");
			cost.GetComponent<Shadow>().enabled = true;
			margeLevel.gameObject.SetActive(true);
			activeBtn.gameObject.SetActive(false);
			margeSkillIcon.material = null;
			margeSkillOut.material = null;
			bg.material = null;
			costBg.material = null;
			chipSliderBg.gameObject.SetActive(false);
			useBtn.gameObject.SetActive(!IsUsing);
			// Ids in skillIdList show the tip instead of the upgrade hint; tapping the card
			// removes the id.
			if (ZResTool.skillIdList.Contains(skillId))
			{
				getSkillTipImg.gameObject.SetActive(true);
				margeCanLvUpTip.gameObject.SetActive(false);
			}
			else
			{
				getSkillTipImg.gameObject.SetActive(false);
				// Acts as a flag: the break stops it at 1.
				int num = 0;
				var infos = ZUserData.instance.GetCanUpSkillLvInfos();
				if (infos != null && infos.Count > 0)
				{
					foreach (var item in infos)
					{
						if (item.skillID == this.skillId)
						{
							num++;
							break;
						}
					}
				}

				if ( num > 0)
				{
					// Listed skills show the hint animated; the affordability path below shows it
					// without animation.
					margeCanLvUpTip.GetComponent<AutoPunch>().canAnimation = true;
					margeCanLvUpTip.gameObject.SetActive(true);
				}
				else
				{
					// Null when no next level exists, which hides the hint.
					Hashtable nextConfig = GamePara.GetSkillMargelv(skillId, margeLv + 1);//下一级升级信息
					if (nextConfig != null)
					{
						string costs = nextConfig.GetVal<string>("lvpucost2");
						// Four '|'-separated costs in order di, shui, huo, feng, e.g. "10|0|5|0"
						// needs 10 di and 5 huo; fewer than four entries throws.
						int[] matiralCost1 = ZMethodTool.Split<int>(costs, '|');
						int costDi = matiralCost1[0];
						int costShui =matiralCost1[1];
						int costHuo = matiralCost1[2];
						int costFeng = matiralCost1[3];
						Hashtable userInfo = ZUserData.instance.GetUser();
						int userDi = userInfo.GetVal<int>("di");
						int userShui = userInfo.GetVal<int>("shui");
						int userHuo = userInfo.GetVal<int>("huo");
						int userFeng = userInfo.GetVal<int>("feng");

						// All four totals must reach their cost; equal is enough.
						if (userShui >= costShui && userHuo >= costHuo && userDi >= costDi && userFeng >= costFeng)
						{
							margeCanLvUpTip.GetComponent<AutoPunch>().canAnimation = false;
							margeCanLvUpTip.gameObject.SetActive(true);
						}
						else
						{
							margeCanLvUpTip.gameObject.SetActive(false);
						}
					}
					else
					{
						margeCanLvUpTip.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	//激活技能
	public void OnClickActiveBtn()
	{
		StartCoroutine(LoadMargeUpLv());
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (OnClick != null)
		{
			ZResTool.instance.RemoveSkillId(skillId);
			OnClick(this);
		}
	}

	public void OnClickUseBtn()
	{
		//点击使用/卸载的点击响应
		if (ClickUseBtn02 != null)
		{
			ClickUseBtn02(this);
			ZSoundTool.instance.PlaySound("button_click03",ZSoundTool.SoundType.ui);
		}
	}

	//点击使用技能
	public void UseMargeSkill()
	{
		usingImg.gameObject.SetActive(true);
		useBtn.gameObject.SetActive(false);
		selectBg.gameObject.SetActive(true);
		this.IsUsing = true;
	}

	//取消使用技能
	public void UnUseMargeSkill()
	{
		usingImg.gameObject.SetActive(false);
		useBtn.gameObject.SetActive(true);
		selectBg.gameObject.SetActive(false);
		this.IsUsing = false;
	}

	IEnumerator LoadMargeUpLv()
	{
		// Only a locked skill is unlocked; otherwise the coroutine just ends after one frame.
		if (margeLv == 0)
		{
			activeBtn.gameObject.SetActive(false);
			ZSoundTool.instance.PlaySound("skill_lvup",ZSoundTool.SoundType.ui);
			// Each yield waits for its step, so the later flushes and the reload see the new level
			// from the server.
			yield return ZServer.instance.Invok("MargeLvUp", skillId);
			yield return ZUserData.instance.FlushUserInfo2();
			yield return ZUserData.instance.FlushAllRoles2();
			yield return ZUserData.instance.FlushMargeInfos2();
			yield return new WaitForEndOfFrame();
			LoadMargeSkill(data);
			// Raises the use handler as if the new skill's use button had been tapped.
			if (margeLv > 0)
			{
				OnClickUseBtn();
			}
		}
		else
		{
			yield return null;
		}
	}

	public void Method(int quality)
	{
		// Quality 1 to 3 get their own colours; any other value, including 0, gets the last one.
		if (quality == 1)
		{
			this.margeLevel.color = ZMethodTool.HexStringToColor("5BFF76FF");
		}
		else if (quality == 2)
		{
			this.margeLevel.color = ZMethodTool.HexStringToColor("11F1FFFF");
		}
		else if (quality == 3)
		{
			this.margeLevel.color = ZMethodTool.HexStringToColor("E38DFFFF");
		}
		else
		{
			this.margeLevel.color = ZMethodTool.HexStringToColor("FFFF81FF");
		}
	}

	public int CompareTo(MargeSkill other)
	{
		// The receiving card's category picks the rule. In category 5, higher levels come first:
		// level 3 against level 1 returns -1. Equal levels put the higher id first: id 4 against
		// id 7 returns 1. Other categories sort by ascending skillId.
		if (category == 5)
		{
			if (this.skillId == other.skillId && this.margeLv == other.margeLv)
			{
				return 0;
			}
			if (this.margeLv.CompareTo(other.margeLv) < 0)
			{
				return 1;
			}
			else if (this.margeLv == other.margeLv && this.skillId < other.skillId)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			if (this.skillId > other.skillId)
			{
				return 1;
			}
			if (this.skillId < other.skillId)
			{
				return -1;
			}
			return 0;
		}
	}

	public void PlayAnimation()
	{
		// Collapses the Y scale instantly, then springs the whole card back to full size over 1.5
		// seconds.
		this.transform.DOScaleY(0, 0);
		this.transform.DOScale(Vector3.one, 1.5f).SetEase(Ease.OutElastic);
	}
}
