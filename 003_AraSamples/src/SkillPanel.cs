/*
 * Shows and edits the skills of one formation. Load reads the formation's comma list: the first id
 * fills the general slot and each later id gets a HeroSkillTemp slot. Selecting a slot lists the
 * templates sharing its modelid, and choosing one reloads the matching slot. The general slot
 * lists category-5 templates instead. Close or UpdateData rebuild the list from the slots and send
 * it only when it differs. currentHeroSkillTemp, currentMargeSkill, index and the shared sortList
 * tie the handlers together.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillPanel : MonoBehaviour
{
    public HeroSkillTemp heroSkillTemp;
    public MargeSkill margeSkillTemp;
    public Transform heroSkillTempPos;
    public ScrollRect generalSkillPos;
    public HeroMainSkill mainSkill;
    public Transform skillListBg1;
    public GeneralSkill generalSkill;
    public Image generalBg;
    public ScrollRect generalSkillView;
    public Button leftBtn;
    public Button rightBtn;
    public Transform bottomSkillListBg;
    public Transform margeSkillPos;
    public Image expSlider;
    /// <summary>
    /// 等级
    /// </summary>
    public Text LvLabel;
    /// <summary>
    /// 金币
    /// </summary>
    public Text coinLabel;
    /// <summary>
    /// 钻石
    /// </summary>
    public Text gemLabel;
    /// <summary>
    /// 增加金币按钮
    /// </summary>
    public Button addCoinBtn;
    /// <summary>
    /// 增加钻石按钮
    /// </summary>
    public Button addGemBtn;
    [System.NonSerialized]
    public int modelId;
    [System.NonSerialized]
    public Dictionary<int, MargeSkill> margeSkillsDic = new Dictionary<int, MargeSkill>();
    [System.NonSerialized]
    public Dictionary<int, HeroMainSkill> mainSkillsDic = new Dictionary<int, HeroMainSkill>();
    [System.NonSerialized]
    public List<HeroSkillTemp> heroSkillTemps = new List<HeroSkillTemp>();
    [System.NonSerialized]
    public Dictionary<int, HeroSkillTemp> heroSkillTempDic = new Dictionary<int, HeroSkillTemp>();
    [System.NonSerialized]
    public HeroSkillTemp currentHeroSkillTemp;
    [System.NonSerialized]
    public MargeSkill currentMargeSkill;
    private Hashtable formation;
    private Vector3 firstSkillPos;
    private List<int> generalSkills = new List<int>();
    private List<MargeSkill> sortList = new List<MargeSkill>();
    private bool isNew;
    public event CzfEvent<MargeSkill, int> OnClickMarge;
    public event CzfEvent<HeroMainSkill, int> OnClickMain;
    /// <summary>
    /// Raised only for use-button clicks by the player, never when a variant is marked during list
    /// building.
    /// </summary>
    public event CzfEvent OnChangeSkill;

    /// <summary>
    /// Coin label refresher started by each Load; Open stops the previous one before Load starts
    /// another.
    /// </summary>
    Coroutine coincoro;
    void Awake()
    {
        firstSkillPos = new Vector3(6, 175, 0);
    }
    public void Open()
    {
        gameObject.SetActive(true);
        StartAnimation();
        if (coincoro != null) {
            StopCoroutine(coincoro);
        }
        Load(ZWidget<HeroWidget>.instance.formation);
    }
    public void Close()
    {
        if (gameObject.activeSelf)
        {
            // This coroutine runs on ZUITool's object because deactivating this GameObject stops
            // coroutines started on it, which also ends CoinTask.
            ZUITool.instance.StartCoroutine(UpdateFormation());
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Coins are re-read every 0.1 s so the label follows changes while the panel is open. Gems are
    /// set once in Load.
    /// </summary>
    IEnumerator CoinTask()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            Hashtable config = ZUserData.instance.GetUser();
            coinLabel.text = System.Convert.ToString(HashtableTool.GetVal<int>(config, "coin", 0));
        }
    }
    public void Load(Hashtable formation)
    {
        Hashtable user = ZUserData.instance.GetUser();
        coincoro = StartCoroutine(CoinTask());
        gemLabel.text = System.Convert.ToString(HashtableTool.GetVal<int>(user, "gem", 0));
        this.formation = formation;
        // For example, '9001,101,102' puts 9001 in the general slot and makes slots for 101 and
        // 102. At least two ids are needed because heroSkillTemps[0] is used below.
        int[] skills = ZMethodTool.Split<int>(HashtableTool.GetVal<string>(formation, "skills", null), ',');
        TrasformTool.ClearChildren(heroSkillTempPos);
        heroSkillTemps.Clear();
        heroSkillTempDic.Clear();
        for (int i = 1; i < skills.Length; i++)
        {
            HeroSkillTemp temp = Instantiate(heroSkillTemp);
            temp.transform.SetParent(heroSkillTempPos, false);
            temp.Load(skills[i]);
            temp.OnClick -= OnClickDownSkillTemp;
            temp.OnClick += OnClickDownSkillTemp;
            heroSkillTemps.Add(temp);
            // Add throws if two slots share a modelId.
            heroSkillTempDic.Add(temp.modelId, temp);
        }
        mainSkill.OnClick -= OnClickMainSkill;
        mainSkill.OnClick += OnClickMainSkill;
        generalSkills.Clear();
        // generalSkills collects every category-5 template in dictionary order. Its first entry
        // fills the general slot when the formation's first id is not category 5, so at least one
        // must exist.
        foreach (Hashtable ht in GamePara.skillTemplate.Values)
        {
            if (HashtableTool.GetVal<int>(ht, "category", 0) == 5)
            {
                generalSkills.Add(HashtableTool.GetVal<int>(ht, "id", 0));
            }
        }
        int cate = HashtableTool.GetVal<int>(GamePara.skillTemplate[skills[0]], "category", 0);
        if (cate != 5)
        {
            generalSkill.Load(generalSkills[0]);
        }
        else
        {
            generalSkill.Load(skills[0]);
        }
        generalSkill.OnClick -= OnClickGeneralSkill;
        generalSkill.OnClick += OnClickGeneralSkill;


        // Each listener is removed before it is added, so repeated Loads don't stack handlers.
        addCoinBtn.onClick.RemoveListener(OnClickAddGoldBtn);
        addCoinBtn.onClick.AddListener(OnClickAddGoldBtn);

        addGemBtn.onClick.RemoveListener(OnClickAddDiamandBtn);
        addGemBtn.onClick.AddListener(OnClickAddDiamandBtn);

        heroSkillTemps[0].transform.localPosition = firstSkillPos;
        // The first slot is placed at firstSkillPos and selected. This ensures
        // currentHeroSkillTemp is set before any general-skill click.
        OnClickDownSkillTemp(heroSkillTemps[0]);

        leftBtn.onClick.RemoveListener(OnClickLeftBtn);
        leftBtn.onClick.AddListener(OnClickLeftBtn);

        rightBtn.onClick.RemoveListener(OnClickRightBtn);
        rightBtn.onClick.AddListener(OnClickRightBtn);
    }


    /// <summary>
    /// A click on the already selected slot does nothing. Otherwise the selection moves, the
    /// general list is hidden, index is reset so that list can be rebuilt, and this slot's variants
    /// are listed.
    /// </summary>
    private void OnClickDownSkillTemp(HeroSkillTemp heroSkillTemp)
    {
        if (heroSkillTemp == currentHeroSkillTemp)
        {
            return;
        }
        if (currentHeroSkillTemp != null)
        {
            currentHeroSkillTemp.UnSelectedSkill();
        }
        heroSkillTemp.SelectedSkill();
        if (generalSkill.isSelect)
        {
            generalSkill.UnSelectedSkill();
        }

        currentHeroSkillTemp = heroSkillTemp;
        heroSkillTemp.Load(heroSkillTemp.skillId);
        if (!skillListBg1.gameObject.activeSelf)
        {
            skillListBg1.gameObject.SetActive(true);
        }
        if (generalBg.gameObject.activeSelf)
        {
            generalBg.gameObject.SetActive(false);
        }
        index = 0;
        LoadHeroSkillInfo(heroSkillTemp.skillId, heroSkillTemp.modelId,ZWidget<HeroWidget>.instance.roleLv);
    }


    /// <summary>
    /// The model's own template becomes the main skill. Every other template with the same modelid,
    /// except category 5, becomes a MargeSkill. The variant equal to skillId is marked through
    /// OnClickUseBtn02, so OnChangeSkill is not raised.
    /// </summary>
    public void LoadHeroSkillInfo(int skillId, int modelId, int roleLevel)
    {
        this.modelId = modelId;
        mainSkillsDic.Clear();
        Hashtable ht = GamePara.skillTemplate[modelId];
        mainSkill.LoadMainSkill(ht);
        mainSkillsDic.Add(mainSkill.skillId, mainSkill);
        TrasformTool.ClearChildren(margeSkillPos);
        margeSkillsDic.Clear();
        sortList.Clear();
        foreach (Hashtable margeSkillHT in GamePara.skillTemplate.Values)
        {
            int id = HashtableTool.GetVal<int>(margeSkillHT, "id", 0);
            if (HashtableTool.GetVal<int>(margeSkillHT, "modelid", 0) == modelId && id != modelId)
            {
                if (HashtableTool.GetVal<int>(margeSkillHT, "category", 0) != 5)
                {
                    MargeSkill margeSkill = Instantiate(margeSkillTemp);
                    margeSkill.LoadMargeSkill(margeSkillHT);
                    if (ZResTool.skillIdList.Contains(margeSkill.skillId))
                    {
                        margeSkill.PlayAnimation();
                    }
                    sortList.Add(margeSkill);
                    margeSkill.OnClick -= OnClickMargeSkill;
                    margeSkill.OnClick += OnClickMargeSkill;
                    // Player clicks on a variant's use button go to OnClickUseBtn01, the path that
                    // raises OnChangeSkill.
                    margeSkill.ClickUseBtn02 -= OnClickUseBtn01;
                    margeSkill.ClickUseBtn02 += OnClickUseBtn01;
                    margeSkillsDic.Add(margeSkill.skillId, margeSkill);
                }
                
            }
        }
        // Items are parented only after sorting, so their order under margeSkillPos follows
        // MargeSkill's own comparison.
        sortList.Sort();
        foreach (MargeSkill skill in sortList)
        {
            skill.transform.SetParent(margeSkillPos, false);
            if (skill.skillId == skillId)
            {
                OnClickUseBtn02(skill);
            }
        }
    }
    private void OnClickMargeSkill(MargeSkill margeSkillTemp)
    {
        if (OnClickMarge != null)
        {
            OnClickMarge(margeSkillTemp, margeSkillTemp.skillId);
        }
    }
    private void OnClickMainSkill(HeroMainSkill mainSkillTemp)
    {
        if (OnClickMain != null)
        {
            OnClickMain(mainSkillTemp, mainSkillTemp.skillId);
        }
    }

    public void OnClickUseBtn02(MargeSkill margeSkillTemp)
    {
        OnClickUseBtn(margeSkillTemp,false);
    }
    public void OnClickUseBtn01(MargeSkill margeSkillTemp)
    {
        OnClickUseBtn(margeSkillTemp,true);
    }
    /// <summary>
    /// The previous variant is unmarked and the new one marked, then the slots are reloaded.
    /// Choosing the variant already in use does nothing.
    /// </summary>
    public void OnClickUseBtn(MargeSkill margeSkillTemp,bool userAction)
    {
        if (currentMargeSkill == margeSkillTemp)
        {
            return;
        }
        if (currentMargeSkill != null)
        {
            currentMargeSkill.UnUseMargeSkill();
        }
        currentMargeSkill = margeSkillTemp;
        currentMargeSkill.UseMargeSkill();
        OnClickUseBtn(margeSkillTemp.skillId, margeSkillTemp.modelId);
        if (userAction && OnChangeSkill != null)
        {
            OnChangeSkill();
        }
    }
    /// <summary>
    /// A non-category-5 skill reloads every hero slot whose modelId matches; a category-5 skill
    /// reloads the general slot. UpdateFormation later reads the ids back from these slots.
    /// </summary>
    public void OnClickUseBtn(int skillId, int modelId)
    {
        int cate = HashtableTool.GetVal<int>(GamePara.skillTemplate[skillId], "category", 0);
        if (cate != 5)
        {
            foreach (HeroSkillTemp skill in heroSkillTemps)
            {
                if (skill.modelId == modelId)
                {
                    skill.Load(skillId);
                }
            }
        }
        else
        {
            generalSkill.Load(skillId);
        }
    }

    
    /// <summary>
    /// Stays 0 until the general list is built, then 1 until a hero slot is selected again. This
    /// stops repeat clicks from rebuilding the list. It also keeps margeSkillsDic.Add from meeting
    /// ids already added, because selecting a hero slot clears that dictionary.
    /// </summary>
    int index = 0;
    public void OnClickGeneralSkill(GeneralSkill generalSkill)
    {

        if (index != 0)
        {
            return;
        }

        // currentHeroSkillTemp is non-null here: Load selects a slot, and the only call that sets
        // it to null also sets index to 1.
        currentHeroSkillTemp.UnSelectedSkill();
        currentHeroSkillTemp = null;
        generalSkill.SelectedSkill();
        skillListBg1.gameObject.SetActive(false);
        generalBg.gameObject.SetActive(true);
        TrasformTool.ClearChildren(generalSkillView.content);
        sortList.Clear();
        foreach (Hashtable ht in GamePara.skillTemplate.Values)
        {
            if (HashtableTool.GetVal<int>(ht, "category", 0) == 5)
            {
                MargeSkill margeSkill = Instantiate(margeSkillTemp);
                margeSkill.LoadMargeSkill(ht);
                sortList.Add(margeSkill);
                if (ZResTool.skillIdList.Contains(margeSkill.skillId))
                {
                    margeSkill.PlayAnimation();
                }
                margeSkillsDic.Add(margeSkill.skillId, margeSkill);
                margeSkill.ClickUseBtn02 -= OnClickUseBtn01;
                margeSkill.ClickUseBtn02 += OnClickUseBtn01;
                margeSkill.OnClick -= OnClickMargeSkill;
                margeSkill.OnClick += OnClickMargeSkill;
            }
        }
        sortList.Sort();
        foreach (MargeSkill skill in sortList)
        {
            skill.transform.SetParent(generalSkillView.content, false);
            if (generalSkill.skillId == skill.skillId)
            {
                // The variant already in the general slot moves to the front and is marked as used
                // without raising OnChangeSkill.
                skill.transform.SetSiblingIndex(0);
                OnClickUseBtn02(skill);
            }
        }
        index++;
    }

    private void StartAnimation()
    {
        Vector3 pos = bottomSkillListBg.transform.localPosition;
        // Each time the panel opens, the bottom list slides up from y -514 to -335 over 0.5 s.
        bottomSkillListBg.transform.localPosition = pos.SetY(-514);
        bottomSkillListBg.DOLocalMoveY(-335, 0.5f).SetEase(Ease.InOutBack);
    }

    public void UpdateData()
    {
        ZUITool.instance.StartCoroutine(UpdateFormation());
    }

    IEnumerator UpdateFormation()
    {
        // Builds the list in the order Load reads it: general 9001 with slots 101 and 205 gives
        // '9001,101,205'.
        string skillIds = generalSkill.skillId + ",";
        for (int i = 0; i < heroSkillTemps.Count; i++)
        {
            skillIds += heroSkillTemps[i].skillId + ",";
        }
        skillIds = skillIds.CzfTrimEnd(",");

        // The server call is skipped when nothing changed; FlushFormations runs once the request
        // returns.
        if (skillIds != HashtableTool.GetVal<string>(formation, "skills", null))
        {
            CzfRequest req =
                ZServer.instance.Invok("UpdateFormation",
                    new object[]
                        {
                            HashtableTool.GetVal<int>(formation, "id", 0),
                            skillIds,
                            HashtableTool.GetVal<int>(formation, "roleid", 0)
                        });
            yield return req;
            ZUserData.instance.FlushFormations();
        }
    }

    private void OnClickLeftBtn()
    {
        // Pages the list by four item widths over 0.8 s. Left is allowed while the content is
        // scrolled past its left edge (x < 0).
        if (generalSkillView.content.anchoredPosition.x < 0)
        {
            generalSkillView.content.DOLocalMoveX(generalSkillView.content.anchoredPosition.x + 
                margeSkillTemp.GetComponent<RectTransform>().sizeDelta.x * 4, 0.8f);
        }
    }

    private void OnClickRightBtn()
    {
        // Right is allowed until the last four items are in view. With 100-wide items and
        // 1000-wide content, that means while x > -600.
        if (generalSkillView.content.anchoredPosition.x >
            -(generalSkillView.content.sizeDelta.x - margeSkillTemp.GetComponent<RectTransform>().sizeDelta.x * 4))
        {
            generalSkillView.content.DOLocalMoveX(generalSkillView.content.anchoredPosition.x -
                margeSkillTemp.GetComponent<RectTransform>().sizeDelta.x*4, 0.8f);
        }
    }

    /// <summary>
    /// 点击增加金币按钮的操作
    /// </summary>
    private void OnClickAddGoldBtn(){
        ZUITool.instance.DialogOpen("功能未开放");
    }

    /// <summary>
    /// Shows the same not-yet-open notice as the coin button.
    /// </summary>
    private void OnClickAddDiamandBtn(){
        ZUITool.instance.DialogOpen("功能未开放");
    }
}
