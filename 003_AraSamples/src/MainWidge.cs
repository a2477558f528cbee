/*
 * Drives the main lobby screen. Open makes sure the shared BaseWidget is showing and caches the
 * rank rows; one frame later, Load fills the header from the user hashtable and wires the buttons.
 * Clicks open other widgets or dialogs, set ZUserData.matchType before opening matchmaking, or
 * show a not-available dialog. The five BtnTemp buttons share one handler that routes by
 * GameObject name. Close shrinks the mode panel, removes most listeners and closes BaseWidget.
 */
using PrideNor;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainWidge : ZWidget<MainWidge>
{
    public Star starTemp;
    public BtnTemp shopBtn;
    public BtnTemp FriendBtn;
    public BtnTemp skillBtn;
    /// <summary>
    /// Badge texts on the skill button; Load shows at most one of the two badge parents at a time.
    /// </summary>
    public Text skillCanLvUpCount;
    public Text skillNewCount;
    public BtnTemp socialBtn;
    public BtnTemp rolesBtn;
    public Button singleBtn;
    public Button manyMansBtn;
    public Button practiseBtn;
    public Button challengeBtn;
    public Button fightBtn;

    /// <summary>
    /// Tracks whether the mode panel (modelBtn) is expanded; OnClickFightBtn toggles it, and Close
    /// resets it to false.
    /// </summary>
    [NonSerialized]
    public bool isOpen;
    public Transform modelBtn;
    public Button settingBtn;
    public Button qqBtn;
    public Button mailBtn;
    public Button noticeBtn;
    public Button rankingBtn;
    public Button logBtn;
    public Button playerMessageBtn;
    public Button chatTextBtn;
    public Button chatTextBtnDown;
    public Button starBox;
    public Button addGoldBtn;
    public Button addDiamandBtn;
    public Image playerHead;
    public Text playerLv;
    public Image duanweiIcon;
    public Button cupNumBtn;
    public Text playerName;
    public Text goldCount;
    public Text diamandCount;
    public Text point;
    public Text olPlayer;
    public Setting settingWidget;
    public MailDialog mailDialog;
    public PlayerMessageBg playerMessageBg;
    public ChatDialog chatDialog;
    public RankingListDialog rankWidget;
    public RankDialog rankDialog;
    public BtnTextShift noticeMarquee;

    /// <summary>
    /// Rank rows captured when the widget opens; the rank button shows this snapshot rather than
    /// fetching fresh data.
    /// </summary>
    List<Hashtable> rankDatas = new List<Hashtable>();

    /// <summary>
    /// BaseWidget is reopened only if its GameObject is inactive, so opening the lobby twice does
    /// not reopen it.
    /// </summary>
    public override void Open()
    {
        base.Open();
        if (!BaseWidget.instance.gameObject.activeSelf)
        {
            BaseWidget.instance.Open();
        }
        rankDatas = ZUserData.instance.GetRankInfos();
        // Load runs after the end of the frame rather than inside Open.
        StartCoroutine(FlushData());
    }

    IEnumerator FlushData()
    {
        yield return new WaitForEndOfFrame();
        Load();
    }

    public void Load()
    {
        // Only a showOL value of exactly 1 in the game config shows the online-count group; a
        // missing key reads as 0 and hides it.
        if (HashtableTool.GetVal<int>(GamePara.gameConfig, "showOL", 0) == 1)
        {
            olPlayer.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            olPlayer.transform.parent.gameObject.SetActive(false);
        }
        Hashtable user = ZUserData.instance.GetUser();

        string fight1v1 = HashtableTool.GetVal<string>(user, "fight_1v1", null);
        // fight_1v1 is a '|'-separated list of ints, and only the first value is used here. For
        // example, "620|3" gives 620 for the points text and the rank icon.
        int[] fights = ZMethodTool.Split<int>(fight1v1, '|');
        point.text = fights[0].ToString();

        duanweiIcon.sprite = ZResTool.instance.GetRankIcon(fights[0]);
        duanweiIcon.SetNativeSize();

        //威望500开启双人模式
        if (fights[0] >= 500)
        {
            // At 500 or more, the 2v2 button's material is cleared so it draws normally. Below
            // that it gets the grey UI material but stays clickable; OnClickManyMansBtn repeats
            // the check.
            manyMansBtn.GetComponent<Image>().material = null;
        }
        else
        {
            manyMansBtn.GetComponent<Image>().material = ZResTool.instance.uiGray;
        }
        goldCount.text = Convert.ToString(HashtableTool.GetVal<int>(user, "coin", 0));
        diamandCount.text = Convert.ToString(HashtableTool.GetVal<int>(user, "gem", 0));
        playerName.text = HashtableTool.GetVal<string>(user, "name", null);
        int head = HashtableTool.GetVal<int>(user, "head", 0);
        playerHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, head.ToString());
        // The level shown belongs to the role in the current formation, looked up by its roleid.
        int roleid = HashtableTool.GetVal<int>(ZUserData.instance.GetCurrentFormation(), "roleid", 0);
        int lv = ZUserData.instance.GetRoleLv(roleid);
        playerLv.text = "Lv." + lv;

        // Each listener is removed before it is added, so repeated Load calls leave exactly one
        // handler per button. This also covers mailBtn, cupNumBtn and fightBtn, which Close does
        // not unhook.
        mailBtn.onClick.RemoveListener(OnClickMailBtn);
        mailBtn.onClick.AddListener(OnClickMailBtn);
        singleBtn.onClick.RemoveListener(OnClickSingleBtn);
        singleBtn.onClick.AddListener(OnClickSingleBtn);
        manyMansBtn.onClick.RemoveListener(OnClickManyMansBtn);
        manyMansBtn.onClick.AddListener(OnClickManyMansBtn);
        practiseBtn.onClick.RemoveListener(OnClickPractiseBtn);
        practiseBtn.onClick.AddListener(OnClickPractiseBtn);
        settingBtn.onClick.RemoveListener(OnClickSettingBtn);
        settingBtn.onClick.AddListener(OnClickSettingBtn);
        qqBtn.onClick.RemoveListener(OnClickQQBtn);
        qqBtn.onClick.AddListener(OnClickQQBtn);
        noticeBtn.onClick.RemoveListener(OnClickNoticeBtn);
        noticeBtn.onClick.AddListener(OnClickNoticeBtn);
        playerMessageBtn.onClick.RemoveListener(OnClickPlayerMessageBtn);
        playerMessageBtn.onClick.AddListener(OnClickPlayerMessageBtn);
        chatTextBtn.onClick.RemoveListener(OnClickChatTextBtn);
        chatTextBtn.onClick.AddListener(OnClickChatTextBtn);
        chatTextBtnDown.onClick.RemoveListener(OnClickChatTextBtn);
        chatTextBtnDown.onClick.AddListener(OnClickChatTextBtn);
        rankingBtn.onClick.RemoveListener(OnClickRankBtn);
        rankingBtn.onClick.AddListener(OnClickRankBtn);
        challengeBtn.onClick.RemoveListener(OnClickChallenge);
        challengeBtn.onClick.AddListener(OnClickChallenge);
        starBox.onClick.RemoveListener(OnClickStarBox);
        starBox.onClick.AddListener(OnClickStarBox);
        addGoldBtn.onClick.RemoveListener(OnClickAddGoldBtn);
        addGoldBtn.onClick.AddListener(OnClickAddGoldBtn);
        addDiamandBtn.onClick.RemoveListener(OnClickAddDiamandBtn);
        addDiamandBtn.onClick.AddListener(OnClickAddDiamandBtn);
        logBtn.onClick.RemoveListener(OnClickLogBtn);
        logBtn.onClick.AddListener(OnClickLogBtn);
        cupNumBtn.onClick.RemoveListener(OpenRankInfo);
        cupNumBtn.onClick.AddListener(OpenRankInfo);

        // The same remove-then-add pattern applies to the BtnTemp events; all five feed
        // OnClickBtn.
        shopBtn.OnClick -= OnClickBtn;
        shopBtn.OnClick += OnClickBtn;
        FriendBtn.OnClick -= OnClickBtn;
        FriendBtn.OnClick += OnClickBtn;
        skillBtn.OnClick -= OnClickBtn;
        skillBtn.OnClick += OnClickBtn;
        socialBtn.OnClick -= OnClickBtn;
        socialBtn.OnClick += OnClickBtn;
        rolesBtn.OnClick -= OnClickBtn;
        rolesBtn.OnClick += OnClickBtn;
        fightBtn.onClick.RemoveListener(OnClickFightBtn);
        fightBtn.onClick.AddListener(OnClickFightBtn);


        OnLinePlayer(ZUserData.instance.onLineCount);

        // The marquee is reset before each notice's content string is queued, in list order.
        noticeMarquee.Init();
        for (int i = 0; i < ZUserData.instance.notices.Count; i++)
        {
            noticeMarquee.AddMessage(HashtableTool.GetVal<string>(ZUserData.instance.notices[i], "content", null));
        }

        // A new-skill count takes priority over the level-up count. For example, with two ids in
        // skillIdList the badge shows "2" and the level-up badge is hidden; with none, the
        // level-up badge shows the size of the can-upgrade set, or hides if that set is null or
        // empty.
        int skillNum = ZResTool.skillIdList == null ? 0 : ZResTool.skillIdList.Count;
        if (skillNum > 0)
        {
            skillCanLvUpCount.transform.parent.gameObject.SetActive(false);
            skillNewCount.text = skillNum.ToString();
            skillNewCount.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            skillNewCount.transform.parent.gameObject.SetActive(false);
            HashSet<ZUserData.CanUpSkillLVStruct> canUpSkilLvInfos = ZUserData.instance.GetCanUpSkillLvInfos();
            if (canUpSkilLvInfos != null && canUpSkilLvInfos.Count > 0)
            {
                skillCanLvUpCount.transform.parent.gameObject.SetActive(true);
                skillCanLvUpCount.text = canUpSkilLvInfos.Count.ToString();
            }
            else
            {
                skillCanLvUpCount.transform.parent.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Routing depends on the GameObject names, so renaming a button in the scene changes what it
    /// opens. Any name not listed, such as the roles button, opens HeroListWidget.
    /// </summary>
    void OnClickBtn(BtnTemp btn)
    {
        if (btn.name == "ShopBtn")
        {
            ZUITool.instance.OpenWidget<ShopWidget>(true);
        }
        else if (btn.name == "FriendBtn")
        {
            OnClickFriendBtn();
        }
        else if (btn.name == "SocialBtn")
        {
            ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
            ZUITool.instance.DialogOpen("功能未开放");
        }
        else if (btn.name == "SkillBtn")
        {
            // The static HeroWidget.panel is set before the widget opens: 1 for the skill button,
            // 0 for the fallback.
            HeroWidget.panel = 1;
            ZUITool.instance.OpenWidget<HeroWidget>(true);
        }
        else
        {
            HeroWidget.panel = 0;
            ZUITool.instance.OpenWidget<HeroListWidget>(true);
        }
    }

    void OnClickFriendBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    void OnClickChatTextBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    void OnClickPlayerMessageBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    void OnClickMailBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    public void OnClickSingleBtn()
    {
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
        ZUserData.instance.matchType = "1v1";
        ZUITool.instance.OpenWidget<MatchWidget>(true);
    }

    /// <summary>
    /// Defers MatchWidget.instance.OnStartGame to the end of the current frame.
    /// </summary>
    IEnumerator Task()
    {
        yield return new WaitForEndOfFrame();
        MatchWidget.instance.OnStartGame();
    }

    public void OnClickManyMansBtn()
    {
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
        // The threshold is re-read from point.text, which Load filled from fights[0]. For example,
        // "480" shows the 500-prestige notice; non-numeric text would make Convert.ToInt32 throw.
        if (Convert.ToInt32(point.text)>=500)
        {
            ZUserData.instance.matchType = "2v2";
            ZUITool.instance.OpenWidget<MatchWidget>(true);
        }
        else
        {
            ZUITool.instance.DialogOpen("威望需达到500才可开启\n2V2胜负不影响威望");
        }
    }
    public void OnClickPractiseBtn()
    {
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
        // The practice mode sets matchType "1Single", covers the UI with the lucid mask, and
        // passes Close as the callback to the loading coroutine.
        ZUserData.instance.matchType = "1Single";
        ZUITool.instance.OpenLucidMask();
        StartCoroutine(LoadingConfig.OpenDialogTask("1Single", Close));
    }
    public void OnClickFightBtn()
    {
        ZSoundTool.instance.PlaySound("button_click03", ZSoundTool.SoundType.ui);
        // Flips the expanded flag, then scales the mode panel to full size with an OutBack
        // overshoot, or back to zero, over 0.4 seconds.
        isOpen = !isOpen;
        if (isOpen)
        {
            modelBtn.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        }
        else
        {
            modelBtn.DOScale(Vector3.zero, 0.4f);
        }
    }

    void OnClickSettingBtn()
    {
        settingWidget.OpenDialog();
    }

    void OnClickQQBtn()
    {
        SDKTool.AddQQGroup();
    }

    void OnClickAddGoldBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    void OnClickAddDiamandBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    void OnClickStarBox()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    void OnClickNoticeBtn()
    {
        // The notice button opens the askUrl value from the game config with Application.OpenURL.
        string web = HashtableTool.GetVal<string>(GamePara.gameConfig, "askUrl", null);
        Application.OpenURL(web);
    }


    void OnClickLogBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }


    void OnClickRankBtn()
    {
        // Passes the snapshot taken in Open, so rank data changed after opening is not shown until
        // the widget opens again.
        rankWidget.OpenDialog(rankDatas);
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
    }

    public void OpenRankInfo()
    {
        rankDialog.OpenDialog();
    }

    public void OnClickChallenge()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }
    /// <summary>
    /// 当前在线玩家
    /// </summary>
    /// <param name="count"></param>
    public void OnLinePlayer(int count)
    {
        olPlayer.text = count.ToString();
    }

    /// <summary>
    /// Resetting isOpen together with the zero scale keeps the flag and the panel in step, so the
    /// next fight click expands it. mailBtn, cupNumBtn and fightBtn listeners stay attached here;
    /// Load's remove-before-add keeps them single.
    /// </summary>
    public override void Close()
    {
        base.Close();
        isOpen = false;
        modelBtn.DOScale(Vector3.zero, 0.4f);

        singleBtn.onClick.RemoveListener(OnClickSingleBtn);
        manyMansBtn.onClick.RemoveListener(OnClickManyMansBtn);
        practiseBtn.onClick.RemoveListener(OnClickPractiseBtn);
        settingBtn.onClick.RemoveListener(OnClickSettingBtn);
        qqBtn.onClick.RemoveListener(OnClickQQBtn);
        noticeBtn.onClick.RemoveListener(OnClickNoticeBtn);
        logBtn.onClick.RemoveListener(OnClickLogBtn);
        starBox.onClick.RemoveListener(OnClickStarBox);
        addGoldBtn.onClick.RemoveListener(OnClickAddGoldBtn);
        addDiamandBtn.onClick.RemoveListener(OnClickAddDiamandBtn);
        playerMessageBtn.onClick.RemoveListener(OnClickPlayerMessageBtn);
        chatTextBtn.onClick.RemoveListener(OnClickChatTextBtn);
        chatTextBtnDown.onClick.RemoveListener(OnClickChatTextBtn);
        rankingBtn.onClick.RemoveListener(OnClickRankBtn);
        challengeBtn.onClick.RemoveListener(OnClickChallenge);

        shopBtn.OnClick -= OnClickBtn;
        FriendBtn.OnClick -= OnClickBtn;
        skillBtn.OnClick -= OnClickBtn;
        socialBtn.OnClick -= OnClickBtn;
        rolesBtn.OnClick -= OnClickBtn;

        BaseWidget.instance.Close();
    }
}
