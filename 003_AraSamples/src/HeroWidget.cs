/*
 * Runs the hero screen. It lists the heroes the user owns, then adds template heroes the user
 * lacks. The user can select one hero to see its model, level and experience, and the screen marks
 * which hero is in the current formation. Open wires the button, toggle and panel events, fills
 * the currency labels and the hero list, then flips the shared static panel flag to switch between
 * the role-info view and the skill panel. Selecting a hero sets the formation table that the skill
 * panel loads. Joining moves the hero into battle and runs a coroutine that asks the server to
 * switch formations. Close unhooks the handlers.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroWidget : ZWidget<HeroWidget>
{
	/// <summary>
	/// Static, so it keeps its value across opens; Open calls OnClickPanalBtn once, which flips it,
	/// so Load2 always reads the value left by the previous toggle.
	/// </summary>
	public static int panel = 0;//0：英雄界面 1：技能界面
	public HeroTemp heroTemp;
	public HeroSkinTemp heroSkinTemp;
	public CastleSkinTemp castleSkinTemp;
	public ScrollRect heroContent;
	public ScrollRect skinContent;

	//选择皮肤
	public Toggle roleSkinBtn;
	public Toggle castelSkinBtn;
	public Text labelTip1;
	public Text labelTip2;

	public Image roleSkinBg;
	public Image castelSkinBg;

	public Transform bottomSkinListBg;//选择的皮肤列表的父容器

	//英雄信息界面英雄UI做的技能页面
	public Image heroExe;
	public Text heroExeLabel;
	public Text heroName;
	public Text heroLevelTex;
	public Transform heroCastlePos;
	public Transform heroPos;
	public Button joinWarBtn;
	public Button joinWarBtn02;
	public GameObject joinWarBtn02Effecf;
	public Tween joinWarBtn02Tween;
	public Sprite joinwaringImg;
	public Sprite noJoinwarImg;
	public Button getRoleBtn;//获取英雄按钮
	public Transform heroPos2;//英雄的spine模型位置

	public Text coinLabel;
	public Text gemLabel;
	public Button addCoinBtn;
	public Button addGemBtn;
	public Button backBtn;

	public Button backBtn2;
	public Button heroTipBtn;
	public RoleInfo roleInfo;

	public Button skillPanelBtn;
	public GameObject skillPanelBtnEffect;
	public Sprite skillPanelSprite;
	public Sprite rolePanelSprite;
	public SkillPanel skillPanel;
	public SkillInfoDialog skillInfoDialog;

	[NonSerialized]
	public int nowFormationId;
	/// <summary>
	/// Keyed by roleId and filled only with owned heroes in Load2; unowned template heroes get a
	/// card but no entry here.
	/// </summary>
	public Dictionary<int, MargeSkill> margeSkills = new Dictionary<int, MargeSkill>();
	public Dictionary<int, HeroTemp> heroTemps = new Dictionary<int, HeroTemp>();

	/// <summary>
	/// Set in OnClickHeroHeadBtn to the selected hero's formation, or null for a hero not owned;
	/// UpdateData hands it to the skill panel and UpdateNowFormation reads its id.
	/// </summary>
	public Hashtable formation;//当前的英雄角色的同名阵型数据
	private HeroSkinTemp currentRoleSkin;
	private CastleSkinTemp currentCastelSkin;
	[NonSerialized]
	public HeroTemp currentHeroTemp;//点击切换的HeroTemp
	[NonSerialized]
	public HeroTemp currentJoinWar;
	public int roleLv;//打开界面的英雄等级
	/// <summary>
	/// Gate for the skill dialog: while null every skill click opens it, once set by
	/// WaitSkillDialogOpen only a matching skill id does.
	/// </summary>
	private CzfFun<int, bool> waitOpenSkillDialogInfoFunc;
	#region 打开界面
	/// <summary>
	/// Order matters: StartLoad builds the list and selection first, InfiAnimation resets the
	/// views, then OnClickPanalBtn flips the panel and UpdateData loads the skill panel if it ended
	/// up open.
	/// </summary>
	public override void Open()
	{
		base.Open();
		StartLoad();
		InfiAnimation();
		OnClickPanalBtn();
		UpdateData();
	}

	private void StartLoad()
	{
		// Every hookup here removes the handler before adding it, so opening the widget repeatedly
		// never stacks duplicate callbacks.
		skillPanelBtn.onClick.RemoveListener(OnClickPanalBtn);
		skillPanelBtn.onClick.AddListener(OnClickPanalBtn);
		skillPanel.OnClickMarge -= OnOpenDialog;
        skillPanel.OnClickMarge += OnOpenDialog;
        skillPanel.OnClickMain -= OnOpenDialog;
        skillPanel.OnClickMain += OnOpenDialog;
        skillPanel.OnChangeSkill -= OnChangeSkillHandle;
        skillPanel.OnChangeSkill += OnChangeSkillHandle;

        joinWarBtn.onClick.RemoveListener(OnClickJoinBtn);
        joinWarBtn.onClick.AddListener(OnClickJoinBtn);
        joinWarBtn02.onClick.RemoveListener(OnClickJoinBtn);
        joinWarBtn02.onClick.AddListener(OnClickJoinBtn);

        skillInfoDialog.OnUseBtn01 -= OnClickUseBtnInDialog;
        skillInfoDialog.OnUseBtn01 += OnClickUseBtnInDialog;
        skillInfoDialog.OnClickActiveBtn -= OnClickAction;
        skillInfoDialog.OnClickActiveBtn += OnClickAction;
        skillInfoDialog.OnSkillLvUp -= OnClickUpLvBtn;
        skillInfoDialog.OnSkillLvUp += OnClickUpLvBtn;

        heroTipBtn.onClick.RemoveListener(OnClickHeroTipBtn);
        heroTipBtn.onClick.AddListener(OnClickHeroTipBtn);
        backBtn.onClick.RemoveListener(OnClickBackBtn);
        backBtn.onClick.AddListener(OnClickBackBtn);
        backBtn2.onClick.RemoveListener(OnClickBackBtn);
        backBtn2.onClick.AddListener(OnClickBackBtn);

        roleSkinBtn.onValueChanged.RemoveListener(OnClickRoleSkinBtn);
        roleSkinBtn.onValueChanged.AddListener(OnClickRoleSkinBtn);
        castelSkinBtn.onValueChanged.RemoveListener(OnClickCastelSkinBtn);
        castelSkinBtn.onValueChanged.AddListener(OnClickCastelSkinBtn);
        addCoinBtn.onClick.RemoveListener(OnClickAddGoldBtn2);
        addCoinBtn.onClick.AddListener(OnClickAddGoldBtn2);
        addGemBtn.onClick.RemoveListener(OnClickAddDiamandBtn2);
        addGemBtn.onClick.AddListener(OnClickAddDiamandBtn2);

        Hashtable userHt = ZUserData.instance.GetUser();
        coinLabel.text = Convert.ToString(HashtableTool.GetVal<int>(userHt, "coin", 0));
        gemLabel.text = Convert.ToString(HashtableTool.GetVal<int>(userHt, "gem", 0));

        // The current formation decides which hero is shown as joined; its id is kept in
        // nowFormationId.
        Hashtable formation = ZUserData.instance.GetCurrentFormation();
        int roleid = HashtableTool.GetVal<int>(formation, "roleid", 0);
        nowFormationId = HashtableTool.GetVal<int>(formation, "id", 0);

        Load2(roleid);
    }

    /// <summary>
    /// Rebuilds the hero list from scratch, so currentHeroTemp is reset to null first; otherwise
    /// OnClickHeroHeadBtn would treat a destroyed card as still selected.
    /// </summary>
    public void Load2(int nowRoleId)
    {
        List<Hashtable> roles = ZUserData.instance.GetAllRoles();

        List<int> allRoleid = new List<int>();

        currentHeroTemp = null;
        TrasformTool.ClearChildren(heroContent.content);
        heroTemps.Clear();

        for (int i = 0; i < roles.Count; i++)
        {
            HeroTemp temp = Instantiate(heroTemp);
            int roleid = HashtableTool.GetVal<int>(roles[i], "roleid", 0);
            temp.Load(roleid, roles[i]);

            temp.transform.SetParent(heroContent.content, false);
            temp.OnClickHeroTemp -= OnClickHeroHeadBtn;
            temp.OnClickHeroTemp += OnClickHeroHeadBtn;

            // In this branch the formation's hero is selected and set as currentJoinWar before
            // OnClickJoinBtn runs, so currentJoinWar equals currentHeroTemp, no server request is
            // made, and only the join visuals are applied.
            if (panel == 1)//技能配置界面
            {
                if (roleid == nowRoleId)
                {
                    OnClickHeroHeadBtn(temp);
                    this.currentJoinWar = temp;
                    OnClickJoinBtn();
                }
            }
            else//角色英雄界面
            {
                //保持点击英雄选项不变
                if (roleid == ZWidget<HeroListWidget>.instance.roleId)
                {
                    OnClickHeroHeadBtn(temp);
                }

                if (roleid == nowRoleId)
                {
                    temp.JoinWar();
                    currentJoinWar = temp;
                }
                else
                {
                    temp.NoJoinWar();
                }
            }

            // Dictionary.Add throws if GetAllRoles returns the same roleId twice.
            heroTemps.Add(temp.roleId, temp);
            allRoleid.Add(roleid);
        }

        // Template heroes whose id is not among the owned roles get cards with null data, so
        // selecting them shows the get button instead of join.
        foreach (Hashtable ht in GamePara.roleTemplate.Values)
        {
            if (!allRoleid.Contains(HashtableTool.GetVal<int>(ht, "id", 0)))
            {
                HeroTemp temp = Instantiate(heroTemp);
                temp.Load(HashtableTool.GetVal<int>(ht, "id", 0), null);
                temp.transform.SetParent(heroContent.content, false);
                temp.OnClickHeroTemp -= OnClickHeroHeadBtn;
                temp.OnClickHeroTemp += OnClickHeroHeadBtn;
            }
        }
    }
    #endregion

    #region 子界面
    /// <summary>
    /// Draws attention to the join button after a skill change. The effect shows only while the
    /// second join button is visible and not already showing the joined sprite; the old tween is
    /// killed first so shakes don't stack, and SetLoops(-1) repeats a one-second pause plus a
    /// one-second shake until UpdateData or OnClickJoinBtn kills it.
    /// </summary>
    private void OnChangeSkillHandle()
    {
        if (joinWarBtn02.gameObject.activeSelf && joinWarBtn02.GetComponent<Image>().sprite != joinwaringImg)
        {
            joinWarBtn02Effecf.gameObject.SetActive(true);
            if (joinWarBtn02Tween != null)
                joinWarBtn02Tween.Kill();
            joinWarBtn02Tween = DOTween.Sequence().AppendInterval(1).Append(joinWarBtn02.transform.DOShakePosition(1)).SetLoops(-1);
        }
    }
    #endregion
    #region 角色界面前面的英雄头像

    public void OnClickHeroHeadBtn(HeroTemp heroTemp)
    {
        // Clicking the selected card again does nothing.
        if (currentHeroTemp == heroTemp)
        {
            return;
        }
        if (currentHeroTemp != null)
        {
            currentHeroTemp.UnSelected();
			// Before switching heroes, the open skill panel is told to update while the previous
			// selection is still current.
			if(skillPanel.gameObject.activeSelf){
				skillPanel.UpdateData();
			}
        }

        currentHeroTemp = heroTemp;
        currentHeroTemp.Selected();
		roleInfo.Load(heroTemp.roleId);

		// A hero already in the current formation gets disabled join buttons with the joined
		// sprite; any other hero gets enabled buttons.
		if (heroTemp.roleId == HashtableTool.GetVal<int>(ZUserData.instance.GetCurrentFormation(), "roleid", 0))
        {
            joinWarBtn.interactable = false;
            joinWarBtn02.interactable = false;
            joinWarBtn.GetComponent<Image>().sprite = joinwaringImg;
            joinWarBtn02.GetComponent<Image>().sprite = joinwaringImg;
        }
        else
        {
            joinWarBtn.interactable = true;
            joinWarBtn02.interactable = true;
            joinWarBtn.GetComponent<Image>().sprite = noJoinwarImg;
            joinWarBtn02.GetComponent<Image>().sprite = noJoinwarImg;
        }

        // Resizes after the sprite swap, since the two sprites may differ in size.
        joinWarBtn.GetComponent<Image>().SetNativeSize();
        joinWarBtn02.GetComponent<Image>().SetNativeSize();

        // A null data table marks a hero the user does not own: there is no level to show, and
        // join is swapped for the get button.
        if (heroTemp.data != null)
        {
            LoadRoleLv(heroTemp.data);
            joinWarBtn.gameObject.SetActive(true);
            joinWarBtn02.gameObject.SetActive(true);
            getRoleBtn.gameObject.SetActive(false);
        }
        else
        {
            joinWarBtn02.gameObject.SetActive(false);
            joinWarBtn.gameObject.SetActive(false);
            getRoleBtn.gameObject.SetActive(true);
        }

        int roleId = heroTemp.roleId;

        Hashtable roleHt = GamePara.GetRoleTemplate(roleId);
        heroName.text = HashtableTool.GetVal<string>(roleHt, "name");
        // Fetches two separate instances from ZResTool, one parented under heroPos and one under
        // heroPos2, after clearing the old models.
        RectTransform rectCastle = ZResTool.instance.GetRole02(roleId);

        RectTransform rectHero = ZResTool.instance.GetRole02(roleId);

        TrasformTool.ClearChildren(heroCastlePos);
        TrasformTool.ClearChildren(heroPos);

        rectCastle.SetParent(heroPos, false);

        TrasformTool.ClearChildren(heroPos2);

        rectHero.SetParent(heroPos2, false);

        if (heroTemp.isHave)
        {
            formation = ZUserData.instance.GetRoleFormation(roleId);
        }
        else
        {
            formation = null;
        }

        // Reloads the skill panel with the new formation, but only if it is currently visible.
        UpdateData();
    }

    /// <summary>
    /// Fills the level text and experience bar. A next-level requirement of -1 means the level is
    /// capped: the bar is full and a fixed label is shown. Otherwise, for example, exp 30 with 120
    /// needed gives fill 0.25 and label "30/120"; the 1f factor avoids integer division, which
    /// would give 0.
    /// </summary>
    private void LoadRoleLv(Hashtable data)
    {
        roleLv = HashtableTool.GetVal<int>(data, "lv", 0);
        heroLevelTex.text = "Lv." + roleLv;
        int nextLvExp = GamePara.GetRoleNextLvExp(roleLv);
        if (nextLvExp == -1)
        {
            heroExe.fillAmount = 1f;
            heroExeLabel.text = "已满级";
        }
        else
        {
            int nowLvExp = HashtableTool.GetVal<int>(data, "exp", 0);
            heroExe.fillAmount = nowLvExp * 1f / nextLvExp;
            heroExeLabel.text = nowLvExp + "/" + nextLvExp;
        }
    }
    #endregion
    #region 技能界面
    private void UpdateData()//更新技能界面
    {
        if (skillPanel.gameObject.activeSelf)
        {
            // Also clears the join-button shake, since a freshly loaded panel has no pending
            // change to point out.
            skillPanel.Load(formation);

            joinWarBtn02Effecf.gameObject.SetActive(false);
            if (joinWarBtn02Tween != null)
                joinWarBtn02Tween.Kill();
        }
    }
    #endregion
    #region 皮肤界面
    private void OnClickRoleSkinBtn(bool isOn)
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);

        // Both toggles play the click sound on every change, but only the one turning on switches
        // which tip label is visible.
        if (isOn)
        {
            labelTip1.gameObject.SetActive(true);
            labelTip2.gameObject.SetActive(false);
        }
    }
    private void OnClickCastelSkinBtn(bool isOn)
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);

        if (isOn)
        {
            labelTip1.gameObject.SetActive(false);
            labelTip2.gameObject.SetActive(true);

        }
    }

    private void LoadRoleSkin()
    {
    }

    /// <summary>
    /// Single selection: the previous skin card is unselected before the new one is marked;
    /// clicking the same card does nothing.
    /// </summary>
    private void OnClickRoleSkinTemp(HeroSkinTemp btn)
    {
        if (currentRoleSkin == btn)
            return;

        if (currentRoleSkin != null)
        {
            currentRoleSkin.UnSelected();
        }
        currentRoleSkin = btn;
        currentRoleSkin.Selected();
    }

    private void LoadCastelSkin()
    {
    }

    /// <summary>
    /// Same single-selection rule as the role skin cards, tracked separately in currentCastelSkin.
    /// </summary>
    private void OnClickCastelSkinTemp(CastleSkinTemp btn)
    {
        if (currentCastelSkin == btn)
            return;

        if (currentCastelSkin != null)
        {
            currentCastelSkin.UnSelected();
        }
        currentCastelSkin = btn;
        currentCastelSkin.Selected();
    }

    private void OnOpenDialog(MargeSkill margeSkill,int skillId)
    {
        if (waitOpenSkillDialogInfoFunc == null || waitOpenSkillDialogInfoFunc(skillId))
        {
            skillInfoDialog.Load(margeSkill.data, margeSkill.margeLv, margeSkill.IsUsing);
        }
    }

    /// <summary>
    /// Main skills always pass true where merged skills pass their own IsUsing flag.
    /// </summary>
    private void OnOpenDialog(HeroMainSkill main,int skillId)
    {
        if (waitOpenSkillDialogInfoFunc == null || waitOpenSkillDialogInfoFunc(skillId))
        {
            skillInfoDialog.Load(main.data, main.skillLv,true);
        }
    }

    /// <summary>
    /// Replaces any earlier gate. Afterwards a click on skillid opens the dialog and fires
    /// callBack, and other skill ids are blocked; nothing in this class resets the gate to null.
    /// </summary>
    public void WaitSkillDialogOpen(int skillid, CzfEvent callBack)
    {
        waitOpenSkillDialogInfoFunc = (_skillid) =>
        {
            if (skillid == _skillid)
            {
                if (callBack != null)
                    callBack();
                return true;
            }
            return false;
        };
    }

    private void OnClickUseBtnInDialog(int skillId)
    {
        // Skill id 0 is skipped; any other id must be in margeSkillsDic, or the indexer throws.
        if (skillId != 0)//0为基因
        {
            MargeSkill margeSkill = skillPanel.margeSkillsDic[skillId];
            skillPanel.OnClickUseBtn01(margeSkill);
        }
    }

    /// <summary>
    /// Refreshes the cards after a skill level-up. Category 5 goes down the gene path: its merged
    /// card is reloaded, and the general skill slot is reloaded if it holds this skill. Otherwise a
    /// skill whose modelid differs from its id counts as merged, and one equal to it as a main
    /// skill.
    /// </summary>
    private void OnClickUpLvBtn(int skillId)
    {
        Hashtable skillHt = GamePara.skillTemplate[skillId];
        int category = HashtableTool.GetVal<int>(skillHt, "category", 0);
        if (category != 5)//升级表不是5
        {
            int modelId = HashtableTool.GetVal<int>(skillHt, "modelid", 0);
            if(modelId != skillId)//是融合技能
            {
                MargeSkill margeSkill = skillPanel.margeSkillsDic[skillId];
                margeSkill.LoadMargeSkill(GamePara.GetSkillConfig(skillId));

                HeroSkillTemp heroSkillTemp = skillPanel.heroSkillTempDic[modelId];
                // The slot for this model reloads only if the upgraded skill is the one it holds.
                if (heroSkillTemp.skillId == skillId)
                {
                    heroSkillTemp.Load(skillId);
                }
            }
            else//主动技能
            {
                HeroMainSkill mainSkill = skillPanel.mainSkillsDic[skillId];
                mainSkill.LoadMainSkill(GamePara.GetSkillConfig(skillId));
                HeroSkillTemp heroSkillTemp = skillPanel.heroSkillTempDic[modelId];
                // The slot reloads with the skill it already holds, so a main-skill upgrade does
                // not change which variant is shown.
                if (heroSkillTemp.modelId == skillId)
                {
                    heroSkillTemp.Load(heroSkillTemp.skillId);
                }
            }
        }
        else//基因
        {
            MargeSkill margeSkill = skillPanel.margeSkillsDic[skillId];
            margeSkill.LoadMargeSkill(GamePara.GetSkillConfig(skillId));
            GeneralSkill geneSkill = skillPanel.generalSkill;
            if (geneSkill.skillId == skillId)
            {
                geneSkill.Load(margeSkill.skillId);
            }
        }

        // Re-reads the role from ZUserData so the head card and level bar show the data after the
        // upgrade.
        Hashtable roleHt = ZUserData.instance.GetRole(currentHeroTemp.roleId);
        currentHeroTemp.Load(currentHeroTemp.roleId, roleHt);
        LoadRoleLv(roleHt);
    }

    private void OnClickAction(int skillId)//激活技能
    {
        MargeSkill margeSkill = skillPanel.margeSkillsDic[skillId];
        margeSkill.LoadMargeSkill(margeSkill.data);// the dialog has raised the level already: the card sees it and sends no second MargeLvUp
        margeSkill.OnClickActiveBtn();
    }
    #endregion

    #region 角色信息
    private void LoadRoleInfo()
    {

    }
    #endregion

    #region 点击按钮
    /// <summary>
    /// Toggles the view. From 0 it shows and animates role info, closes the skill panel, hides the
    /// second join button and sets 1. From 1 it resets role info, opens the skill panel, shows the
    /// second join button, sets 0 and reloads the panel.
    /// </summary>
    private void OnClickPanalBtn()//点击主界面右上角的界面切换按钮
    {
        ZSoundTool.instance.PlaySound("button_click03", ZSoundTool.SoundType.ui);

        if (panel == 0)
        {
            StartAnimation();
            skillPanel.Close();
            skillPanelBtn.GetComponent<Image>().sprite = skillPanelSprite;
            skillPanelBtnEffect.SetActive(true);
            panel = 1;
            joinWarBtn02.gameObject.SetActive(false);
        }
        else
        {
            InfiAnimation();
            skillPanel.Open();
            skillPanelBtn.GetComponent<Image>().sprite = rolePanelSprite;
            skillPanelBtnEffect.SetActive(false);
            panel = 0;
            joinWarBtn02.gameObject.SetActive(true);
            UpdateData();
        }
    }

    public void OnClickJoinBtn()
    {
        // Only a real change of hero plays the sound, unflags the old one and starts the server
        // sync; re-joining the same hero just reapplies the joined look.
        if (currentJoinWar != null&&currentJoinWar!=currentHeroTemp)
        {
            ZSoundTool.instance.PlaySound("ChuZhan", ZSoundTool.SoundType.ui);
            currentJoinWar.NoJoinWar();
            // StartCoroutine runs UpdateNowFormation up to its first yield at once, so it reads
            // the formation of the hero being joined.
            StartCoroutine(UpdateNowFormation());
        }
        currentJoinWar = currentHeroTemp;
        currentHeroTemp.JoinWar();

        joinWarBtn.interactable = false;
        joinWarBtn02.interactable = false;
        joinWarBtn02Effecf.SetActive(false);
        if (joinWarBtn02Tween != null)
            joinWarBtn02Tween.Kill();
        joinWarBtn.GetComponent<Image>().sprite = joinwaringImg;
        joinWarBtn.GetComponent<Image>().SetNativeSize();
        joinWarBtn02.GetComponent<Image>().sprite = joinwaringImg;
        joinWarBtn02.GetComponent<Image>().SetNativeSize();
    }

    //点击返回
    private void OnClickBackBtn()
    {
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);

        // Lets the open skill panel update before leaving for the main widget.
        if (skillPanel.gameObject.activeSelf)
        {
            skillPanel.UpdateData();
        }
        ZUITool.instance.OpenWidget<MainWidge>(true);
    }

    private void OnClickAddGoldBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    //打开钻石兑换界面
    private void OnClickAddDiamandBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }
    #endregion

    #region 动画
    /// <summary>
    /// Shows role info and the bottom list, sliding the list to y -211 over half a second;
    /// InfiAnimation snaps it back to -411 with no tween, so each StartAnimation slides in from the
    /// same place.
    /// </summary>
    private void StartAnimation()
    {
        bottomSkinListBg.gameObject.SetActive(true);
        roleInfo.gameObject.SetActive(true);
        bottomSkinListBg.DOLocalMoveY(-211, .5f).SetEase(Ease.InOutBack);
        roleInfo.Animation();
    }
    private void InfiAnimation()
    {
        bottomSkinListBg.gameObject.SetActive(false);
        roleInfo.gameObject.SetActive(false);
        bottomSkinListBg.DOLocalMoveY(-411, 0);
        roleInfo.BackAnimation();
        skillPanel.Close();

        bottomSkinListBg.gameObject.SetActive(false);
        roleInfo.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Does nothing for an unowned hero or when its formation is already current. Otherwise it asks
    /// the server to make that formation current, waits for the request, then refreshes the cached
    /// user data so later GetCurrentFormation calls see the change.
    /// </summary>
    private IEnumerator UpdateNowFormation()
    {
        if (currentHeroTemp.isHave)
        {
            int formationId = HashtableTool.GetVal<int>(formation, "id", 0);
            if (formationId != HashtableTool.GetVal<int>(ZUserData.instance.GetCurrentFormation(),"id", 0))
            {

                CzfRequest req = ZServer.instance.Invok("ChangeNowFormation", new object[] { formationId });
                yield return req;
                ZUserData.instance.FlushUserInfo();
            }
        }
    }

    private void OnClickHeroTipBtn()
    {
    }

    #region 功能----
    /// <summary>
    /// Unhooks the handlers that StartLoad added, except the two currency buttons, which StartLoad
    /// clears before re-adding on the next Open.
    /// </summary>
    public override void Close()
    {
        base.Close();
        InfiAnimation();

        skillPanel.OnChangeSkill -= OnChangeSkillHandle;
        skillPanelBtn.onClick.RemoveListener(OnClickPanalBtn);
        skillPanel.OnClickMarge -= OnOpenDialog;
        skillPanel.OnClickMain -= OnOpenDialog;

        joinWarBtn.onClick.RemoveListener(OnClickJoinBtn);
        joinWarBtn02.onClick.RemoveListener(OnClickJoinBtn);

        skillInfoDialog.OnUseBtn01 -= OnClickUseBtnInDialog;
        skillInfoDialog.OnClickActiveBtn -= OnClickAction;
        skillInfoDialog.OnSkillLvUp -= OnClickUpLvBtn;

        heroTipBtn.onClick.RemoveListener(OnClickHeroTipBtn);
        backBtn.onClick.RemoveListener(OnClickBackBtn);
        backBtn2.onClick.RemoveListener(OnClickBackBtn);

        roleSkinBtn.onValueChanged.RemoveListener(OnClickRoleSkinBtn);
        castelSkinBtn.onValueChanged.RemoveListener(OnClickCastelSkinBtn);
    }

    private void OnClickAddGoldBtn2()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }
    private void OnClickAddDiamandBtn2()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }
    #endregion
}
