/*
 * Shows a skill's details in a popup and lets the player upgrade it. `Load` is the entry point. It
 * reads the skill config, the player's coin, gem and four element amounts, and the cost table for
 * the next level. From these it grays or enables the upgrade button and builds the material rows
 * and attribute rows (`FlushAttributes`). `OnClickLvUpBtn` rechecks the amounts that `Load`
 * cached. It then runs `LoadMargeUpLv`, which calls the server, refreshes user data, reloads the
 * dialog one level higher and raises events. When the upgrade gives the hero exp, a chain runs:
 * `PlayEffAnimation`, `CopyEffect`, `MyTask`, `MoveAnimation`, `Eff`, then `LoadRoleLv` with
 * `isUp` set, which animates the exp bar through shared fields such as `rects`, `coro` and
 * `addExp`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class SkillInfoDialog : MonoBehaviour {

    /// <summary>
    /// Raised by OnClickUseBtn with the skill id, before canUse is toggled.
    /// </summary>
    public event CzfEvent<int> OnUseBtn01;//使用或不使用(技能id)

    /// <summary>
    /// Raised only when the upgraded skill was at level 0, that is, on the upgrade that first
    /// obtains it.
    /// </summary>
    public event CzfEvent<int> OnClickActiveBtn;

    /// <summary>
    /// Raised after each finished upgrade, once the dialog has been reloaded at the new level.
    /// </summary>
    public event CzfEvent<int> OnSkillLvUp;

    /// <summary>
    /// Prefab cloned once per attribute row by FlushAttributes.
    /// </summary>
    public AttributesTemp attributesTemp;//节点

    /// <summary>
    /// Prefab cloned once per nonzero material cost by Load.
    /// </summary>
    public MatirialTemp matirialTemp;//节点

    public Transform matirialTempPos;

    public Transform attributesPos;//生成节点的容器


    public Text skillName;

    public Text skillIntroduce;

    public Text costLabel;

    public Text lvLabel;

    public Text qualityLabel;

    public Text skillType;

    public Button upLvBtn;

    public Button showTestDatabtn;

    public Text matirial01, matirial02, matirial03, matirial04;

    public Text lvUpCost;

    public Text coinLabel;

    public Text gemLabel;

    public Text maxLvTipLabel;

    public Text addExpLabel;

    /// <summary>
    /// When true, LoadRoleLv animates the exp bar instead of setting it directly. Eff sets it; Load
    /// and the end of LvUpAnimation clear it.
    /// </summary>
    bool isUp = false;

    public Text upSkillHeroName;//正在升级哪个角色上的技能

    public Transform dialogBg;

    public Transform bg03;

    public Text skillGetMethodLabel;

    public Transform expImage;

    public ParticleSystem lvUpEffPos1;

    public ParticleSystem lvUpEffPos2;

    public ParticleSystem lvUpEffPos3;

    public ParticleSystem lvUpEffPos4;

    public RectTransform effectStar;

    public RectTransform effectGoal;

    public ParticleSystem lvUpEffPos5;

    public RectTransform eff05Rect;

    public ParticleSystem lvUpEffPos6;

    public Button addCoinBtn;

    public Button addGemBtn;

    public Button selfBtn;

    public Transform dialog;

    public Image skillIcon;

    public Image skillOut01;

    public RectTransform roleInfoBg;

    public Text roleLv;

    public Text roleLv02;

    public Text expText;

    public Image expSlider;

    public Image head;

    [System.NonSerialized]
    public int skillId;

    [System.NonSerialized]
    public int modelId;

    /// <summary>
    /// 技能等级
    /// </summary>
    [System.NonSerialized]
    public int skillLv;

    /// <summary>
    /// Flipped by OnClickUseBtn and passed back into Load when the dialog reloads after an upgrade.
    /// </summary>
    bool canUse;//是否正在使用该技能

    /// <summary>
    /// Cost row for the next level; null means the skill is already at its top level.
    /// </summary>
    Hashtable LvUpNeeds;//技能升级消耗

    /// <summary>
    /// Amounts and costs cached by the last Load; OnClickLvUpBtn compares these cached values, not
    /// fresh user data. addExp is only reassigned when Load finds a current-level row, so it can
    /// keep an earlier value.
    /// </summary>
    int userCoin,
     shui,
     huo,
     tu,
     feng,
     coin,
     shuiCost,
     huoCost,
     tuCost,
     fengCost,
     addExp;

    /// <summary>
    /// Set while LoadMargeUpLv runs so repeated clicks cannot start a second upgrade.
    /// </summary>
    bool levelUpLock = false;

    /// <summary>
    /// Config kept so LoadMargeUpLv can call Load again with the same skill.
    /// </summary>
    Hashtable data;

    /// <summary>
    /// Star clones made by CopyEffect and later flown to the goal by MoveAnimation.
    /// </summary>
    List<RectTransform> rects = new List<RectTransform>();

    Vector3 startPos, goalPos;

    /// <summary>
    /// Handle of the MyMask timer; instanceEff stops it so an older timer cannot hide the panel
    /// during a new effect.
    /// </summary>
    Coroutine coro;

    /// <summary>
    /// Captures the star's start and goal positions before anything moves them. Each listener is
    /// removed before it is added so it is registered only once.
    /// </summary>
    private void Awake()
    {
        startPos = effectStar.localPosition;
        goalPos = effectGoal.localPosition;

        selfBtn.onClick.RemoveListener(Close);
        selfBtn.onClick.AddListener(Close);

        upLvBtn.onClick.RemoveListener(OnClickLvUpBtn);
        upLvBtn.onClick.AddListener(OnClickLvUpBtn);

        // All particle systems start stopped and play only during an upgrade.
        lvUpEffPos1.Stop();
        lvUpEffPos2.Stop();
        lvUpEffPos3.Stop();
        lvUpEffPos4.Stop();
        lvUpEffPos5.Stop();
        lvUpEffPos6.Stop();
    }


    /// <summary>
    /// Requires a current hero in the hero widget. It is called from outside and again by
    /// LoadMargeUpLv with skillLv + 1 after a successful upgrade.
    /// </summary>
    public void Load(Hashtable config,int skillLv,bool isUsing)
    {
        isUp = false;

        // isUp was just cleared, so the role exp bar is set directly here without animating.
        LoadRoleLv(ZWidget<HeroWidget>.instance.currentHeroTemp.data);

        //玩家信息
        Hashtable userInfo = ZUserData.instance.GetUser();
        userCoin = userInfo.GetVal<int>("coin", 0);
        shui = userInfo.GetVal<int>("shui", 0);
        huo = userInfo.GetVal<int>("huo", 0);
        // The tu field is read from the user key "di".
        tu = userInfo.GetVal<int>("di", 0);
        feng = userInfo.GetVal<int>("feng", 0);
        upSkillHeroName.text = ((Hashtable)GamePara.roleTemplate[ZWidget<HeroWidget>.instance.currentHeroTemp.roleId]).GetVal<string>("name");
        coinLabel.text = userCoin.ToString();
        gemLabel.text = Convert.ToString(userInfo.GetVal<int>("gem", 0));
        matirial01.text = shui.ToString();
        matirial02.text = huo.ToString();
        matirial03.text = tu.ToString();
        matirial04.text = feng.ToString();

        #region 弹出动画
        // Killing tweens on dialog stops a running close tween, so its OnComplete cannot hide a
        // dialog being reopened.
        dialog.DOKill();
        // The open sound plays only when the dialog was hidden; a reload while it is open only
        // restores the scale.
        if (transform.gameObject.activeSelf == false)
        {
            ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
            transform.gameObject.SetActive(true);

            dialog.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            dialog.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        #endregion

        data = config;
        this.skillLv = skillLv;

        this.canUse = isUsing;

        this.modelId = config.GetVal<int>("modelid", 0);

        this.skillId = config.GetVal<int>("id");

        int quality = config.GetVal<int>("quality");//技能品阶

        lvLabel.text = skillLv.ToString();

        skillName.text = config.GetVal<string>("name");

        skillIntroduce.text = config.GetVal<string>("describe");

        costLabel.text = config.GetVal<int>("cost", 0).ToString();

        qualityLabel.text = SkillTypeToquality(quality);

        // 0, 1 and 2 have their own labels; any other value, negative included, falls to the last
        // label.
        int showcategory = config.GetVal<int>("showcategory", 0);
        if (showcategory == 0)
        {
            skillType.text = "无类型";
        }
        else if (showcategory == 1)
        {
            skillType.text = "物理系";
        }
        else if (showcategory == 2)
        {
            skillType.text = "法术系";
        }
        else
        {
            skillType.text = "召唤系";
        }

        Sprite temp = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, config.GetVal<string>("icon"));

        skillIcon.sprite = temp;

        skillOut01.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, ("_" + quality));

        // Level 0 means the skill is not owned, so the level and its background are hidden and the
        // text on how to obtain it is shown instead.
        if (skillLv == 0)
        {
            ///是否已购买
            lvLabel.gameObject.SetActive(false);
            bg03.gameObject.SetActive(false);
            skillGetMethodLabel.gameObject.SetActive(true);
        }
        else
        {
            //技能获取方式
            skillGetMethodLabel.gameObject.SetActive(false);

            lvLabel.gameObject.SetActive(true);

            bg03.gameObject.SetActive(true);
        }

        //升级描述

        bool canLvUp = false;

        // Looks up the next level's row; null takes the max-level branch.
        LvUpNeeds = GamePara.GetSkillMargelv(skillId, skillLv + 1);

        TrasformTool.ClearChildren(matirialTempPos);

        if (LvUpNeeds == null)
        {
            //最大等级

            maxLvTipLabel.gameObject.SetActive(true);

            upLvBtn.gameObject.SetActive(false);

            expImage.gameObject.SetActive(false);

            lvUpCost.color = ZMethodTool.HexStringToColor("FFFFFFFF");
        }
        else
        {
            maxLvTipLabel.gameObject.SetActive(false);

            upLvBtn.gameObject.SetActive(true);

            // The current level's row supplies the exp shown as granted to the hero by this
            // upgrade.
            Hashtable roleExpInfo = GamePara.GetSkillMargelv(skillId, skillLv);

            expImage.gameObject.SetActive(false);

            if (roleExpInfo != null)
            {
                addExp = roleExpInfo.GetVal<int>("exp", 0);

                if (addExp>0)
                {
                    // The exp indicator shows only when the row has exp above 0 and the config has
                    // a nonzero roleid.
                    int roleId = config.GetVal<int>("roleid", 0); ;

                    if (roleId != 0)
                    {
                        expImage.gameObject.SetActive(true);

                        addExpLabel.text = addExp.ToString();
                    }
                }

            }

            string matirial = LvUpNeeds.GetVal<string>("lvpucost2");

            #region 道具药水改动
            //升级所需金币
            string key = "margeLvUpCost" + quality + "_" + (skillLv + 1);

            coin = GamePara.gameConfig.GetVal<int>(key,0);

            lvUpCost.text = coin.ToString();

            // The cost string must split into at least four integers, in the order tu, shui, huo,
            // feng. For example, "0|5|0|2" gives shuiCost 5, fengCost 2 and the other two 0.
            int[] matirials = ZMethodTool.Split<int>(matirial, '|');
            tuCost = matirials[0];
            shuiCost = matirials[1];
            huoCost = matirials[2];
            fengCost = matirials[3];

            // All five amounts must cover their costs. Otherwise only the gray material is
            // applied: the button stays clickable and OnClickLvUpBtn reports what is missing.
            if (shui >= shuiCost && huo >= huoCost && tu >= tuCost && feng >= fengCost && userCoin >= coin)
            {
                upLvBtn.GetComponent<Image>().material = null;
                canLvUp = true;
            }
            else
            {
                upLvBtn.GetComponent<Image>().material = ZResTool.instance.uiGray;
            }
            // Only nonzero costs get a row; the index i tells the row which element it shows.
            for (int i = 0; i < matirials.Length; i++)
            {
                if (matirials[i] != 0)
                {
                    MatirialTemp temp1 = Instantiate(matirialTemp);
                    temp1.Load(i, matirials[i]);
                    temp1.transform.SetParent(matirialTempPos, false);
                }
            }

          
            #endregion

            // The coin cost text turns red when the player's coin is below the cost.
            if (userCoin >= coin)
            {
                lvUpCost.color = ZMethodTool.HexStringToColor("FFFFFFFF");
            }
            else
            {
                lvUpCost.color = ZMethodTool.HexStringToColor("FF3615FF");
            }
        }

        // canLvUp stays false in the max-level branch, so the attribute rows then show no
        // increase.
        FlushAttributes(canLvUp);
    }
    /// <summary>
    /// 技能品阶
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public string SkillTypeToquality(int quality)
    {
        string type = string.Empty;

        if (quality==0)
        {
            type = "初始技";
        }
        else if (quality == 1)
        {
            type = "普通";
        }
        else if (quality == 2)
        {
            type = "精良";
        }
        else if (quality == 3)
        {
            type = "史诗";
        }
        else if (quality == 4)
        {
            type = "传说";
        }
        return type;
    }
    /// <summary>
    /// 刷新属性
    /// </summary>
    /// <param name="canLvUp"></param>
    public void FlushAttributes(bool canLvUp)
    {
        string myattValues = string.Empty;

        string lvUpAttValues = string.Empty;

        //增加属性

        Hashtable value = GamePara.GetSkillMargelv(skillId, (skillLv + 1));
        if (value != null)
        {
            lvUpAttValues = value.GetVal<string>("describe");
        }

        if (skillLv > 0)
        {
            //当前等级魔格属性
            Hashtable marge = GamePara.GetSkillMargelv(skillId, skillLv);
            // When skillLv > 0 this needs a row for the current level.
            myattValues = marge.GetVal<string>("describe");
        }
        else
        {
            myattValues = lvUpAttValues;
        }

        // The next column is then built from the current description strings, though still
        // evaluated at skillLv + 1.
        if (!canLvUp)
        {
            lvUpAttValues = myattValues;
        }

        string[] saveslatts = myattValues.Split('|');
        string[] nextatts = lvUpAttValues.Split('|');

        TrasformTool.ClearChildren(attributesPos);
        for (int i = 0; i < saveslatts.Length; i++)
        {
            AttributesTemp temp = Instantiate(attributesTemp);

            temp.transform.SetParent(attributesPos, false);

            string[] savaAtt = saveslatts[i].Split(',');

            string savaAttValue = GamePara.GetSkillLvAttVal(savaAtt, skillId, skillLv);

            string nextAttValue = string.Empty;
            if (lvUpAttValues != string.Empty)
            {

                nextAttValue = GamePara.GetSkillLvAttVal(nextatts[i].Split(','),
                    skillId, skillLv+1);
            }  

            temp.Load(savaAtt[0] + ":", savaAttValue, nextAttValue);

            // Gives each row its background by position.
            temp.BgByIndex(i);
        }
    }

    /// <summary>
    /// Stops all effects, hides the role panel and scales the dialog to zero, deactivating it when
    /// the tween completes; a Load before then cancels the tween.
    /// </summary>
    public void Close()
    {

        lvUpEffPos1.Stop();
        lvUpEffPos2.Stop();
        lvUpEffPos3.Stop();
        lvUpEffPos4.Stop();
        lvUpEffPos5.Stop();
        lvUpEffPos6.Stop();
        ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
        roleInfoBg.gameObject.SetActive(false);

        dialog.DOScale(Vector3.zero, 0.3f).OnComplete(() =>
        {
            transform.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Fires the event first, then flips the local flag.
    /// </summary>
    void OnClickUseBtn()
    {
        if (OnUseBtn01 != null)
        {
            OnUseBtn01(skillId);
        }

        canUse = !canUse;
    }

    /// <summary>
    /// 升级技能按钮
    /// </summary>
    void OnClickLvUpBtn()
    {
        // Coin is checked first, so a coin shortage is reported even if elements are short too.
        if (userCoin < coin)
        {
            ZUITool.instance.DialogOpen( "金币不足");
            return;
        }

        // Joins the names of every short element with a separator, in the order water, fire,
        // earth, wind; with two short elements the message holds two names and one separator.
        if (shui < shuiCost || huo < huoCost || tu < tuCost || feng < fengCost)
        {
            //判断五系元素
            string str = string.Empty;
            if (shui < shuiCost)
            {
                str = "水";
            }
            if (huo < huoCost)
            {
                if (str != string.Empty)
                {
                    str += "、";
                }
                str += "火";
            }
            if (tu < tuCost)
            {
                if (str != string.Empty)
                {
                    str += "、";
                }
                str += "土";
            }
            if (feng < fengCost)
            {
                if (str != string.Empty)
                {
                    str += "、";
                }
                str += "风";
            }

            ZUITool.instance.DialogOpen(str + "元素精粹不足");
            return;
        }
            
        // Clicks while an upgrade is still running do nothing.
        if (!levelUpLock)
        {
            StartCoroutine(LoadMargeUpLv());
        }
        
    }

    /// <summary>
    /// 网络请求
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadMargeUpLv()
    {
        levelUpLock = true;

        /** 升级魔格技能 */
        if (LvUpNeeds!=null)
        {
            // The effects and sound start before the server call and the three refreshes, which
            // are awaited in order.
            lvUpEffPos1.Play();
            lvUpEffPos2.Play();
            lvUpEffPos3.Play();
            ZSoundTool.instance.PlaySound("skill_lvup", ZSoundTool.SoundType.ui);
            yield return ZServer.instance.Invok("MargeLvUp", skillId);
            yield return ZUserData.instance.FlushAllRoles2();
            yield return ZUserData.instance.FlushMargeInfos2();
            yield return ZUserData.instance.FlushUserInfo2();

            // expImage is active only when Load found added exp and a roleid, so the exp flight
            // plays only then.
            if (expImage.gameObject.activeSelf)
            {
                PlayEffAnimation();
            }
           

            yield return new WaitForEndOfFrame();

            // skillLv still holds the old level here; if it was 0, this upgrade obtained the
            // skill, and OnClickUseBtn flips canUse before the reload.
            if (skillLv==0)
            {
                if (OnClickActiveBtn != null)
                {
                    OnClickActiveBtn(skillId);
                }

                OnClickUseBtn();
            }
            // Load assigns the new level to skillLv and rebuilds every label and row.
            Load(data,skillLv+1,canUse);
            if (OnSkillLvUp!=null)
            {
                OnSkillLvUp(skillId);
            }

        }
        else
        {
            ZUITool.instance.DialogOpen("已升至最大等级");
            yield return null;
        }

        // Reached after both branches, so the lock is always released once the coroutine finishes.
        levelUpLock = false;
    }

    public void PlayEffAnimation()
    {
        roleInfoBg.gameObject.SetActive(true);

        effectStar.gameObject.SetActive(true);

        CopyEffect();
    }

    /// <summary>
    /// Shows the role panel, stops any pending MyMask, and maps exp to a star count: 1–330 gives 2,
    /// 331–1100 gives 4, and anything else, 0 or negative included, gives 6.
    /// </summary>
    int instanceEff(int exp)
    {
        roleInfoBg.gameObject.SetActive(true);

        if (coro != null)
        {
            StopCoroutine(coro);
        }

        int num;
        //录入等级对应的数值
        if (exp > 0 && exp <= 330)
        {
            num = 2;
        }
        else if (exp > 330 && exp <= 1100)
        {
            num = 4;
        }
        else
        {
            num = 6;
        }

        return num;
    }

    void CopyEffect()
    {
        int num = instanceEff(addExp);

        int index = num;

        rects.Clear();

        int t = 0;

        Vector3 endPos = Vector3.zero;

        for (int i = 0; i < num; i++)
        {
            // Even indexes spread to the right (mark 1) and odd ones to the left.
            int mark = i % 2 == 1 ? -1 : 1;

            RectTransform rect = Instantiate(effectStar);
            rect.transform.SetParent(dialogBg.transform, false);
            rects.Add(rect);

            ParticleSystem go = Instantiate(lvUpEffPos4);
            // The x offset is 0–50 times mark and the y offset is −30 to 30.
            endPos = new Vector3(FightController.Rand(0f, 50f) * mark, FightController.Rand(-30f, 30f), 0);
            go.transform.SetParent(rects[i], false);
            // Each star's 0.2 s spread starts 0.1 s after the previous one.
            rects[i].DOLocalMove(rects[i].transform.localPosition + endPos, 0.2f, true).SetDelay(t * 0.1f).SetEase(Ease.OutQuad);

            go.Play();

            t++;
        }
        // MyTask waits 0.1 × num seconds, for example 0.4 s for four stars, then starts the
        // flight.
        StartCoroutine(MyTask(index));
    }

    IEnumerator MyTask(int num)
    {
        yield return new WaitForSeconds((0.1f * (num - 1)) + 0.1f);

        MoveAnimation();
    }

    /// <summary>
    /// Each star flies to goalPos over 1.5 s, staggered 0.2 s, and on arrival is destroyed and
    /// fires the two burst effects.
    /// </summary>
    void MoveAnimation()
    {
        int t = 0;
        foreach (var item in rects)
        {
            item.DOLocalMove(goalPos, 1.5f, true).SetDelay(t * 0.2f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                Destroy(item.gameObject);
                item.localPosition = startPos;
                lvUpEffPos6.Play();
                lvUpEffPos5.Play();
            });
            t++;
        }

        StartCoroutine(Eff());
    }

    IEnumerator Eff()
    {
        yield return new WaitForEndOfFrame();
        // Places the burst along the bar: fillAmount 0.5 gives x 75.
        eff05Rect.localPosition = new Vector3(expSlider.fillAmount * 150, 0, 0);
        // After 1.5 s, LoadRoleLv runs with isUp set and starts the exp count-up.
        yield return new WaitForSeconds(1.5f);
        isUp = true;
        LoadRoleLv(ZWidget<HeroWidget>.instance.currentHeroTemp.data);
    }

    /// <summary>
    /// A next-level exp of −1 means the hero is at max level, so the bar shows full.
    /// </summary>
    void LoadRoleLv(Hashtable data)
    {
        roleLv.text = "Lv." + data.GetVal<int>("lv");
        roleLv02.text = "Lv." + data.GetVal<int>("lv");

        head.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, data.GetVal<int>("roleid") + "_1");

        int next = GamePara.GetRoleNextLvExp(data.GetVal<int>("lv"));
        if (next == -1)
        {
            expSlider.fillAmount = 1;
            expText.text = "已满级";
        }
        else if (isUp == false)
        {
            int now = data.GetVal<int>("exp");
            // For example, now 250 and next 1000 give a fill of 0.25.
            expSlider.fillAmount = ((float)now / (float)next);
            expText.text = now + "/" + next;
        }
        else
        {
            StartCoroutine(LvUpAnimation(data));

            coro = StartCoroutine(MyMask());
        }
    }

    /// <summary>
    /// Counts the bar from exp − addExp (floored at 0) up to the current exp. time grows at twice
    /// deltaTime, so this lasts about 0.5 s; Lerp clamps, so the last frame shows the exact current
    /// exp.
    /// </summary>
    IEnumerator LvUpAnimation(Hashtable data)
    {
        float time = 0;
        float totalTime = 1f;
        int nextExp = GamePara.GetRoleNextLvExp(data.GetVal<int>("lv"));

        int temp1 = data.GetVal<int>("exp") - addExp;
        if (temp1 < 0)
        {
            temp1 = 0;
        }

        int temp2 = data.GetVal<int>("exp");

        float nowExp = temp1;

        while (time < totalTime)
        {
            time += Time.deltaTime * 2;
            yield return new WaitForEndOfFrame();
            nowExp = Mathf.Floor(Mathf.Lerp(temp1, temp2, time / totalTime));
            expSlider.fillAmount = (nowExp * 1f / (float)nextExp);
            expText.text = nowExp + "/" + nextExp;
        }

        // Cleared so later LoadRoleLv calls set the bar directly.
        isUp = false;
    }

    /// <summary>
    /// Hides the role panel 5 s after the count-up starts unless instanceEff stops it first.
    /// </summary>
    IEnumerator MyMask()
    {
        yield return new WaitForSeconds(5f);

        roleInfoBg.gameObject.SetActive(false);
    }
}
