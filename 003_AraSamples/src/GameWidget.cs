/*
 * Drives the in-fight HUD. Open picks a control layout, subscribes handlers to static
 * FightController events and to this widget's own controls, then builds the top player cards and
 * the local role's skill slots. Each frame, Update redraws the match clock and forwards joystick
 * input to FightController.current as movement and jumps. Skill slots and the normal-attack area
 * share one start/drag/end pipeline: it asks FightController whether a screen point can be
 * targeted, moves the reticles, and then sets a target or attacks. Energy, anger, cooldown and
 * mage-point events update sliders and the slots in skillItems, keyed by model id. Close removes
 * every subscription made in Open and destroys the GameObject.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GameWidget : ZWidget<GameWidget>
{
    /// <summary>
    /// Template cloned into a slot parent whenever OnSkillChange needs more slots than already
    /// exist as children.
    /// </summary>
    public SkillItem skillTemp;
    /// <summary>
    /// Card template for the local role and its teammates; player2 is the template for every other
    /// role.
    /// </summary>
    public TopPlayer player1;
    public TopPlayer player2;
    public RectTransform allSkills;
    public Transform skillTempParent;
    //装必杀技和闪避技能的格子
    public Transform generalskillParent;
    /// <summary>
    /// Holds the local role's card and its teammates' cards. Load shifts it 108 units inward when
    /// the exit button is visible.
    /// </summary>
    public RectTransform player01Group;
    public RectTransform player02Group;
    public SkillUnique skillUnique;

    /// <summary>
    /// zhunXinLoop follows the finger while dragging, and zhunXin marks the point actually
    /// attacked. cannotAttackEffect replaces the loop when the point cannot be targeted.
    /// </summary>
    public RectTransform zhunXinLoop;
    public RectTransform zhunXin;
    public RectTransform cannotAttackEffect;
    public ParticleSystem zhunXinEff;
    //控制方向的摇杆
    public ZLRockingBar moveContrl;
    //控制方向的摇杆
    public ZLRockingBar moveContrl02;
    //跳跃按钮，用于跳跃
    public JumpBtnEvent attackBtn;
    public Button ExitBtn;
    public Text topTime;
    public Image timeImg1;
    public Image timeImg2;
    /// <summary>
    /// Rounded-up countdown written by HeadTime before it is clamped, so it can be negative.
    /// </summary>
    [NonSerialized]
    public int keepTime;


    public Text bigCostLabel;
    //普攻区域
    public NolmalAttack canClickArea;
    public FightTopUI fightTopUI;
    public SettlementStartDialog settlementStartDialog;
    public KillPlayerTipUI killTipUI;
    public Transform bg;
    public RectTransform costBg;
    public Image DarkMaskBGImage;
    public Image energySlider1;
    public Image energySlider2;
    public ParticleSystem energyEff;

    [NonSerialized]
    public Dictionary<int, SkillItem> skillItems = new Dictionary<int, SkillItem>();
    /// <summary>
    /// Whole-energy threshold for the pulse animation, reset to floor(energy)+1 on every change.
    /// Example: 6.3 gives 6 &gt;= 6, so it pulses and the threshold becomes 7. A drop to 4.5 sets 4
    /// at once and the threshold becomes 5. A rise to 5.1 pulses again.
    /// </summary>
    int startEnergy = 6;
    bool playAnim = true;
    [HideInInspector]
    public int[] hideSkillIDs=null;
    /// <summary>
    /// Last clamped countdown that was drawn, so HeadTime only redraws when the whole-second value
    /// changes.
    /// </summary>
    int _times;
    bool showText;

    /// <summary>
    /// Both steps return early while FightController.current is null.
    /// </summary>
    void Update()
    {
        HeadTime();
        CharactorMove();
    }

    /// <summary>
    /// Each handler is removed before it is added, so calling Open again does not subscribe it
    /// twice. When ControlModel is true, the first joystick is used, the attack button is hidden
    /// and the skills sit at offset zero. Otherwise the second joystick and the attack button are
    /// shown and the skills shift 170 units left.
    /// </summary>
    public override void Open()
    {
        base.Open();
        bg.gameObject.SetActive(true);
        settlementStartDialog.gameObject.SetActive(false);
        if (ZUserData.instance.ControlModel)
        {
            allSkills.anchoredPosition = Vector2.zero;
            moveContrl.gameObject.SetActive(true);
            moveContrl02.gameObject.SetActive(false);
            attackBtn.gameObject.SetActive(false);
        }
        else
        {
            allSkills.anchoredPosition = new Vector2(-170, 0);
            moveContrl.gameObject.SetActive(false);
            moveContrl02.gameObject.SetActive(true);
            attackBtn.gameObject.SetActive(true);
        }
        // Half fill is 5 of the 10 energy units that OnEnergyChange maps to fillAmount.
        energySlider2.fillAmount = 0.5f;
        ExitBtn.onClick.RemoveListener(OnClickExitBtn);
        ExitBtn.onClick.AddListener(OnClickExitBtn);
        attackBtn.OnJump -= OnClickNolAttack;
        attackBtn.OnJump += OnClickNolAttack;
        FightController.OnActionCd2 -= OnNolATKCD;
        FightController.OnActionCd2 += OnNolATKCD;
        FightController.OnSkillChange -= OnSkillChange;
        FightController.OnSkillChange += OnSkillChange;
        FightController.OnActionCd -= SkillCD;
        FightController.OnActionCd += SkillCD;
        FightController.OnEnergyChange -= OnEnergyChange;
        FightController.OnEnergyChange += OnEnergyChange;
        canClickArea.StartDrag -= StartDragNormal;
        canClickArea.StartDrag += StartDragNormal;
        canClickArea.Drag -= DragNormal;
        canClickArea.Drag += DragNormal;
        canClickArea.EndDrag -= EndDragNormal;
        canClickArea.EndDrag += EndDragNormal;
        FightController.OnAngryChange -= OnAngryChange;
        FightController.OnAngryChange += OnAngryChange;
        skillUnique.OnClick -= SkillUniqueClick;
        skillUnique.OnClick += SkillUniqueClick;
        FightController.OnCanCreateMage -= OnCanCreateMage;
        FightController.OnCanCreateMage += OnCanCreateMage;
        FightController.OnFightEnd -= OnFightEnd;
        FightController.OnFightEnd += OnFightEnd;
        FightController.OnRoleDie -= OnKillTipUI;
        FightController.OnRoleDie += OnKillTipUI;
        // A new list is passed because Load removes roles from it as it places their cards.
        Load(new List<RoleController>(FightController.current.allRoles.Values));
    }

    /// <summary>
    /// The exit button appears only for a "1Single" match once the user's "guide" value is at least
    /// 100000. In that case both card groups move 108 units toward the centre to make room.
    /// </summary>
    public void Load(List<RoleController> roles)
    {
        ExitBtn.gameObject.SetActive(ZUserData.instance.matchType == "1Single" && HashtableTool.GetVal(ZUserData.instance.userInfo, "guide", 0) >= 100000);
        if (ExitBtn.gameObject.activeSelf)
        {
            player01Group.anchoredPosition = new Vector2(108, 0);
            player02Group.anchoredPosition = new Vector2(-108, 0);
        }
        else
        {
            player01Group.anchoredPosition = Vector2.zero;
            player02Group.anchoredPosition = Vector2.zero;
        }
        // Loads each role's skills through FightController before the cards are built.
        foreach (var item in roles)
        {
            //装载技能
            FightController.current.SkillChange(item);
        }
        TrasformTool.ClearChildren(player01Group);
        TrasformTool.ClearChildren(player02Group);
        // Both groups are cleared first, so the local role's card is always the first child of
        // player01Group.
        TopPlayer clone = Instantiate(player1);
        clone.transform.SetParent(player01Group, false);
        clone.Load(FightController.current.roleController);
        roles.Remove(FightController.current.roleController);
        // Teammates are removed as they are placed. The i-- keeps the index on the element that
        // slid into slot i, so after this loop only opponents remain.
        for (int i = 0; i < roles.Count; i++)
        {
            if (roles[i].team == FightController.current.roleController.team)
            {
                TopPlayer player = Instantiate(player1);
                player.transform.SetParent(player01Group, false);
                player.Load(roles[i]);
                roles.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < roles.Count; i++)
        {
            TopPlayer player = Instantiate(player2);
            player.transform.SetParent(player02Group, false);
            player.Load(roles[i]);
        }
        // The big-skill button is loaded from the local role's bigSkillId.
        skillUnique.Load(FightController.current.roleController.bigSkillId);
        fightTopUI.Load();
    }

    private void OnFightEnd(Hashtable data)
    {
        settlementStartDialog.Load(data);
    }


    /// <summary>
    /// Shows the waiting mask and loads the main scene. It then stops the fight, passing a table
    /// whose byte key 254 holds the room id.
    /// </summary>
    void OnClickExitBtn()
    {
        ZUITool.instance.OpenWaitingMask();
        KLaunch.instance.LoadLevel("mainScene");
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
        Hashtable table = new Hashtable();
        table[(byte)254] = FightController.roomId;
        FightController.current.Stop(table);
    }
    /// <summary>
    /// With ControlModel true, the button performs a normal attack (skill id 0, no screen
    /// position). Otherwise it jumps.
    /// </summary>
    void OnClickNolAttack(JumpBtnEvent attackBtn)
    {
        if (ZUserData.instance.ControlModel)
        {
            FightController.current.Attack(true, Vector2.zero, 0);
        }
        else
        {

            FightController.current.Jump();
        }
    }
    void OnNolATKCD(RoleController role, float current, float max)
    {
    }

    /// <summary>
    /// Each skill id is mapped through its config "modelid" to a slot, which receives val/max.
    /// Every other slot is reset to 0/1, so a null or empty list resets all slots.
    /// </summary>
    void OnCanCreateMage(List<int> skillIds, float val, float max)
    {
        HashSet<SkillItem> items = new HashSet<SkillItem>();
        if (skillIds != null && skillIds.Count != 0)
        {
            foreach (var skillId in skillIds)
            {
                Hashtable table = GamePara.GetSkillConfig(skillId);
                int modelId = HashtableTool.GetVal(table, "modelid", 0);
                SkillItem item;
                if (skillItems.TryGetValue(modelId, out item))
                {
                    item.SetMagePoint(val, max);
                    items.Add(item);
                }
            }
        }
        foreach (var item in skillItems.Values)
        {
            if (!items.Contains(item))
            {
                item.SetMagePoint(0, 1);
            }
        }
    }

    void HeadTime()
    {
        if (FightController.current == null)
        {
            return;
        }
        // Ceiling rounding means 7.2 seconds shows as 8, so the displayed second only changes when
        // a whole second has passed.
        int gameTime = Mathf.CeilToInt(FightController.current.startCountdown);
        keepTime = gameTime;
        if (gameTime < 0)
        {
            gameTime = 0;
        }
        if (gameTime != _times)
        {
            _times = gameTime;
            // Within the configured normal time, the shown value is configTime minus the
            // countdown: 180 and 8 give 172, shown "2:52". Beyond it, the extra time is added:
            // config 180, add 60, countdown 200 give 40.
            int configTime = HashtableTool.GetVal(GamePara.gameConfig, "normalFightTime", 0);
            if (configTime >= gameTime)
            {//正常比赛时间
                gameTime = configTime - gameTime;
            }
            else
            {//加长比赛时间
                if (!showText)
                {
                    showText = true;
                }
                int addTime = HashtableTool.GetVal(GamePara.gameConfig, "addFightTime", 0);
                gameTime = configTime + addTime - gameTime;
            }
            int minutes = gameTime / 60;
            int second = gameTime % 60;
            int secTen = second / 10;
            int secOne = second % 10;
            // At 10 or less, a sound named after the number plays and the text is swapped for two
            // sprite images. timeImg2 is reset to scale 1, then grows to scale 2 over 0.2 s while
            // fading to 0.
            if (gameTime <= 10)//倒计时播报
            {
                ZSoundTool.instance.PlaySound(gameTime.ToString(), ZSoundTool.SoundType.ui);
                if (topTime.gameObject.activeSelf)
                {
                    topTime.gameObject.SetActive(false);
                    timeImg1.gameObject.SetActive(true);
                    timeImg2.gameObject.SetActive(true);
                }
                timeImg2.rectTransform.DOScale(Vector2.one, 0f);
                timeImg2.DOFade(255, 0);
                timeImg1.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.Time, gameTime.ToString());
                timeImg1.SetNativeSize();
                timeImg2.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.Time, gameTime.ToString());
                timeImg2.SetNativeSize();
                timeImg2.rectTransform.DOScale(Vector2.one * 2, 0.2f).OnStart(() =>
                {
                    timeImg2.DOFade(0, 0.2f);
                });
            }
            else
            {
                if (!topTime.gameObject.activeSelf)
                {
                    topTime.gameObject.SetActive(true);
                    timeImg1.gameObject.SetActive(false);
                    timeImg2.gameObject.SetActive(false);
                }
                // Seconds are built from separate tens and ones digits, so 65 becomes "1:05".
                topTime.text = minutes.ToString() + ":" + secTen + secOne;
            }
        }
    }
    /// <summary>
    /// Movement reads whichever joystick Open made active, but the jump checks below always read
    /// moveContrl.
    /// </summary>
    void CharactorMove()
    {
        if (FightController.current == null)
        {
            return;
        }
         if (ZUserData.instance.ControlModel)
        {
            FightController.current.Move(moveContrl.status);
        }
        else
        {
            FightController.current.Move(moveContrl02.status);
        }
            // When jump is 1, a jump is issued every frame while isJump is set and inSingleJump is
            // not. The opposite combination clears both flags and jumps once.
            if (moveContrl.jump==1)
        {
            if (moveContrl.isJump && !moveContrl.inSingleJump)
            {
                FightController.current.Jump();
            }
            if (!moveContrl.isJump && moveContrl.inSingleJump)
            {
                moveContrl.isJump = false;
                moveContrl.inSingleJump = false;
                FightController.current.Jump();
            }
        }
    }

    /// <summary>
    /// Only the local role's anger drives the big-skill button, measured against
    /// GamePara.needAnger.
    /// </summary>
    void OnAngryChange(RoleController controller, float value, bool canUsse)
    {
        if (controller == FightController.current.roleController)
        {
            skillUnique.SetCD(value, GamePara.needAnger);
        }
    }

    /// <summary>
    /// Energy runs on a 10-unit scale. energySlider1 shows the exact value, while energySlider2 and
    /// the label show whole units: 7.6 fills 0.76 and 0.7 and shows "7".
    /// </summary>
    void OnEnergyChange(RoleController controller, float value)
    {
        if (controller == FightController.current.roleController)
        {
            energySlider1.fillAmount = value / 10;
            int intV = Mathf.FloorToInt(value);
            if (intV >= startEnergy)
            {
                CostBgAnim();
                startEnergy = intV + 1;
                energySlider2.DOFillAmount(intV / 10f, 0.8f).SetEase(DG.Tweening.Ease.OutElastic);
            }
            else
            {
                startEnergy = intV + 1;
                energySlider2.fillAmount = intV / 10f;
            }
            bigCostLabel.text = intV.ToString();
            // The effect is activated or stopped only when its state changes, so it is not
            // restarted on every update.
            if (energySlider1.fillAmount >= 1)
            {
                if (!energyEff.gameObject.activeSelf)
                {
                    energyEff.gameObject.SetActive(true);
                    energyEff.Play();
                }
            }
            else
            {
                if (energyEff.gameObject.activeSelf)
                {
                    energyEff.gameObject.SetActive(false);
                    energyEff.Stop();
                }
            }
            // Each slot receives the whole energy value to update its material.
            foreach (var item in skillItems.Values)
            {
                item.SetMatirial(intV);
            }

        }
    }

    /// <summary>
    /// Reverse works in place on the caller's list. formationSkillCount minus one slots are filled
    /// from the reversed list, reusing existing children before cloning. With a count of 4, entries
    /// 0–2 go to skillTempParent.
    /// </summary>
    void OnSkillChange(RoleController role, List<SkillInfo> skillInfos)
    {
        if (role == FightController.current.roleController)
        {
            skillInfos.Reverse();
            int count = HashtableTool.GetVal(GamePara.gameConfig, "formationSkillCount", 0);
            skillItems.Clear();
            for (int i = 0; i < count - 1; i++)
            {
                if (skillInfos.Count <= i)
                {
                    break;
                }
                SkillItem skillItem;
                if (skillTempParent.childCount > i)
                {
                    skillItem = skillTempParent.GetChild(i).GetComponent<SkillItem>();
                }
                else
                {
                    skillItem = Instantiate(skillTemp);
                    skillItem.transform.SetParent(skillTempParent, false);
                }
                // Reused slots are unsubscribed before subscribing, so handlers never stack.
                skillItem.EndDrag -= EndDragSkill;
                skillItem.EndDrag += EndDragSkill;
                skillItem.Drag -= DragSkill;
                skillItem.Drag += DragSkill;
                skillItem.StartDrag -= StartDraging;
                skillItem.StartDrag += StartDraging;
                skillItem.Cancel -= CancelSkill;
                skillItem.Cancel += CancelSkill;
                skillItem.OnClick -= ClickSkill;
                skillItem.OnClick += ClickSkill;
                skillItem.Load(skillInfos[i]);
                skillItems.Add(skillInfos[i].modelId, skillItem);
            }
            // The general slot gets its handlers only when it is first cloned. A slot already
            // present keeps the handlers it had.
            SkillItem bush;
            if (generalskillParent.childCount > 0)
            {
                bush = generalskillParent.GetChild(0).GetComponent<SkillItem>();
            }
            else
            {
                bush = Instantiate(skillTemp);
                bush.transform.SetParent(generalskillParent, false);
                bush.EndDrag -= EndDragSkill;
                bush.EndDrag += EndDragSkill;
                bush.Drag -= DragSkill;
                bush.Drag += DragSkill;
                bush.StartDrag -= StartDraging;
                bush.StartDrag += StartDraging;
                bush.Cancel -= CancelSkill;
                bush.Cancel += CancelSkill;
                bush.OnClick -= ClickSkill;
                bush.OnClick += ClickSkill;
            }
            // Entry 3 always fills the general slot, so skillInfos needs at least four entries.
            // Dictionary.Add throws if its modelId is already a key.
            bush.Load(skillInfos[3]);
            skillItems.Add(skillInfos[3].modelId, bush);

            if (hideSkillIDs != null && hideSkillIDs.Length > 0)
            {
                UpdateHideSkillUI();
            }
        }
    }
    //必杀技点击
    void SkillUniqueClick(SkillUnique skillUnique)
    {
        // The big skill is used without any targeting step.
        FightController.current.UseBigSkill();
    }

    void DragSkill(SkillItem skillItem, Vector2 screenPos)
    {
        SkillDrag(screenPos, skillItem.skillId);
    }

    void EndDragSkill(SkillItem skillItem, Vector2 screenPos)
    {
        // UseSkill runs before the targeting check, so the slot reacts even when SkillEndDrag ends
        // up not attacking.
        skillItem.UseSkill();
        SkillEndDrag(screenPos, skillItem.skillId);
    }

    void StartDraging(SkillItem skillItem, Vector2 screenPos)
    {
        SkillStartDrag(screenPos, skillItem.skillId);
    }

    /// <summary>
    /// Hides both reticles and clears any target set while dragging.
    /// </summary>
    void CancelSkill(SkillItem skillItem)
    {
        zhunXinLoop.gameObject.SetActive(false);
        zhunXin.gameObject.SetActive(false);
        FightController.current.UnSetTarget();
    }

    void ClickSkill(SkillItem skillItem)
    {
        // A click auto-attacks and returns the enemy's world position, which is converted to UI
        // space for zhunXin. When revertImage is set, x is mirrored.
        Vector3 enemyPos = FightController.current.Attack(true, Vector2.zero, skillItem.skillId);
        Vector2 pos = ZMethodTool.World2UILocalPosition(zhunXin, enemyPos);
        if (FightController.current.revertImage)
        {
            pos = pos.SetX(-pos.x);
        }
        zhunXin.gameObject.SetActive(true);
        zhunXin.localPosition = pos;
        skillItem.UseSkill();
    }

    void SkillCD(RoleController role, float current, float max, int modelId)
    {
        SkillItem skillItem;
        // Cooldowns are applied only for the local role and for model ids that have a slot.
        if (role == FightController.current.roleController && skillItems.TryGetValue(modelId, out skillItem))
        {
            skillItem.SetCD(current, max);
        }
    }

    /// <summary>
    /// A targetable point moves the loop reticle there and sets the target. Otherwise the
    /// cannot-attack marker is shown at the finger. zhunXinEff plays in both cases.
    /// </summary>
    void SkillStartDrag(Vector2 screenPos, int skillId)
    {
        if (FightController.current.CheckCanTarget(screenPos))
        {
            cannotAttackEffect.gameObject.SetActive(false);
            Vector2 pos = ZMethodTool.Screen2UILocalPosition(zhunXinLoop, screenPos);
            zhunXinLoop.localPosition = pos;
            zhunXinLoop.gameObject.SetActive(true);
            FightController.current.SetTarget(screenPos, false, skillId);
        }
        else
        {
            zhunXinLoop.gameObject.SetActive(false);
            cannotAttackEffect.gameObject.SetActive(true);
            Vector2 pos = ZMethodTool.Screen2UILocalPosition(cannotAttackEffect, screenPos);
            cannotAttackEffect.localPosition = pos;
        }
        zhunXinEff.Play();
    }

    /// <summary>
    /// Both drag indicators are hidden first. An untargetable release point does nothing else.
    /// Skill id 0 (normal attack) clears the target before attacking.
    /// </summary>
    void SkillEndDrag(Vector2 screenPos, int skillId)
    {
        cannotAttackEffect.gameObject.SetActive(false);
        zhunXinLoop.gameObject.SetActive(false);
        if (FightController.current != null)
        {
            if (FightController.current.CheckCanTarget(screenPos))
            {
                if (skillId == 0)
                {
                    FightController.current.UnSetTarget();
                }
                FightController.current.Attack(false, screenPos, skillId);
                zhunXin.localPosition = ZMethodTool.Screen2UILocalPosition(zhunXin, screenPos);
                zhunXinLoop.gameObject.SetActive(false);
                zhunXin.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Unlike SkillStartDrag, an untargetable point also clears the target, so dragging off a valid
    /// point drops it.
    /// </summary>
    void SkillDrag(Vector2 screenPos, int skillId)
    {
        if (FightController.current == null)
        {
            return;
        }
        if (FightController.current.CheckCanTarget(screenPos))
        {
            Vector2 pos = ZMethodTool.Screen2UILocalPosition(zhunXinLoop, screenPos);
            zhunXinLoop.localPosition = pos;
            zhunXinLoop.gameObject.SetActive(true);
            cannotAttackEffect.gameObject.SetActive(false);
            FightController.current.SetTarget(screenPos, false, skillId);
        }
        else
        {
            zhunXinLoop.gameObject.SetActive(false);
            cannotAttackEffect.gameObject.SetActive(true);
            Vector2 pos = ZMethodTool.Screen2UILocalPosition(cannotAttackEffect, screenPos);
            cannotAttackEffect.localPosition = pos;
            FightController.current.UnSetTarget();
        }
    }

    /// <summary>
    /// The normal-attack area uses the same pipeline with skill id 0.
    /// </summary>
    void StartDragNormal(NolmalAttack canAttackArea, Vector2 screenPos)
    {
        SkillStartDrag(screenPos, 0);
    }

    void DragNormal(NolmalAttack canAttackArea, Vector2 screenPos)
    {
        SkillDrag(screenPos, 0);
    }

    void EndDragNormal(NolmalAttack canAttackArea, Vector2 screenPos)
    {
        SkillEndDrag(screenPos, 0);
    }

    /// <summary>
    /// Returns an action that stops the mask coroutine and hides the mask; the caller must invoke
    /// it to end the effect. A null position source returns null and shows nothing.
    /// </summary>
    public Action BeginDarkMask(Func<Vector3> GetMaskPos)
    {
        if (GetMaskPos == null)
        {
            return null;
        }
        DarkMaskBGImage.gameObject.SetActive(true);
        Coroutine darkMaskCoro = StartCoroutine(IDarkMaskTask(GetMaskPos));
        return () =>
        {
            StopCoroutine(darkMaskCoro);
            DarkMaskBGImage.gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// The mask height is corrected for aspect against 16:9. A 2400×1080 rect gives a ratio of
    /// 1.778/2.222 = 0.8, so the height becomes 0.5/0.8 = 0.625. The first child pops in with an
    /// OutBack scale.
    /// </summary>
    IEnumerator IDarkMaskTask(Func<Vector3> GetMaskPos)
    {
        RectTransform rect = DarkMaskBGImage.GetComponent<RectTransform>();
        float x = rect.rect.width;
        float y = rect.rect.height;
        float normalBili = 16f / 9f;
        float nowBili = x / y;
        float rateBili = normalBili / nowBili;
        float defaultHeight = 0.5f;
        defaultHeight /= rateBili;
        Material material = DarkMaskBGImage.material;
        material.SetFloat("_Height", defaultHeight);
        Vector3 worldPos = GetMaskPos();
        RectTransform textRect = rect.GetChild(0).GetComponent<RectTransform>();
        textRect.gameObject.SetActive(true);
        textRect.localScale = Vector3.zero;
        textRect.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        Vector2 localPos;
        // Runs until stopped, moving the mask centre to the tracked world position each frame.
        while (true)
        {
            yield return null;
            worldPos = GetMaskPos();
            Vector3 screenPos = FightController.current.fightCamera.WorldToScreenPoint(worldPos);
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPos, ZUITool.instance.ACanvas.worldCamera, out localPos))
            {
                // With a centred pivot, adding half the size maps the local point into 0..1 UV
                // space. A point at the centre gives (0.5, 0.5).
                localPos.x += x / 2;
                localPos.y += y / 2;
                float dataX = localPos.x / x;
                float dataY = localPos.y / y;
                material.SetFloat("_MaskX", dataX);
                material.SetFloat("_MaskY", dataY);
            }
        }
    }

    void OnKillTipUI(RoleController role01, RoleController role02)
    {
        killTipUI.Load(role01, role02);
    }

    public void HiddenBg()
    {
        bg.gameObject.SetActive(false);
    }

    //隐藏技能ui
    public void HideSkillUI(params int[] skills)
    {
        // The list is stored so later skill reloads keep hiding the same skills.
        hideSkillIDs = skills;
        UpdateHideSkillUI();
    }

    void UpdateHideSkillUI()
    {
        // Hiding sets alpha to 0 and stops raycasts through a CanvasGroup, adding one if absent.
        // Showing restores both. It returns true when the target stays visible.
        Func<Component, int, bool> action = (targetCom, skillid) =>
        {
            if (ZMethodTool.Constains(hideSkillIDs, skillid))
            {
                CanvasGroup group = null;
                if ((group = targetCom.GetComponent<CanvasGroup>()) == null)
                {
                    group = targetCom.gameObject.AddComponent<CanvasGroup>();
                }
                group.alpha = 0;
                group.blocksRaycasts = false;
                return false;
            }
            else
            {
                CanvasGroup group = null;
                if ((group = targetCom.GetComponent<CanvasGroup>()) == null)
                {
                    group = targetCom.gameObject.AddComponent<CanvasGroup>();
                }
                group.alpha = 1;
                group.blocksRaycasts = true;
                return true;
            }
        };
        SkillItem[] skillItems = skillTempParent.GetComponentsInChildren<SkillItem>();
        foreach (var item in skillItems)
        {
            action(item, item.skillId);
        }
        SkillItem bush = null;
        if (generalskillParent.childCount > 0)
        {
            bush = generalskillParent.GetChild(0).GetComponent<SkillItem>();
        }
        // For the general slot, the grandparent is hidden instead, but only when that grandparent
        // is named "Bg".
        if (bush != null && bush.transform.parent != null && bush.transform.parent.parent != null && bush.transform.parent.parent.gameObject.name == "Bg")
        {
            Transform trans = bush.transform.parent.parent;
            action(trans, bush.skillId);
        }
        // A hidden big-skill button also has its background and energy effect turned off.
        if (!action(skillUnique, skillUnique.skillID))
        {
            skillUnique.effectBg.gameObject.SetActive(false);
            skillUnique.addEnergyEff.gameObject.SetActive(false);
            skillUnique.addEnergyEff.Stop();
        }
    }

    /// <summary>
    /// Scales the cost background to 1.2 over 0.3 s, then back to 1 over 0.1 s.
    /// </summary>
    void CostBgAnim()
    {
        costBg.DOScale(Vector2.one * 1.2f, 0.3f).OnComplete(() => { costBg.DOScale(Vector2.one, 0.1f); });
    }
    /// <summary>
    /// The widget is destroyed after unsubscribing, so it must be rebuilt and opened again for
    /// another fight.
    /// </summary>
    public override void Close()
    {
        base.Close();
        FightController.OnSkillChange -= OnSkillChange;
        FightController.OnActionCd -= SkillCD;
        FightController.OnEnergyChange -= OnEnergyChange;
        FightController.OnAngryChange -= OnAngryChange;
        skillUnique.OnClick -= SkillUniqueClick;
        ExitBtn.onClick.RemoveListener(OnClickExitBtn);

        FightController.OnSkillChange -= OnSkillChange;
        FightController.OnActionCd -= SkillCD;
        canClickArea.StartDrag -= StartDragNormal;
        canClickArea.Drag -= DragNormal;
        canClickArea.EndDrag -= EndDragNormal;
        FightController.OnAngryChange -= OnAngryChange;
        skillUnique.OnClick -= SkillUniqueClick;
        FightController.OnCanCreateMage -= OnCanCreateMage;
        FightController.OnFightEnd -= OnFightEnd;
        FightController.OnRoleDie -= OnKillTipUI;
        attackBtn.OnJump -= OnClickNolAttack;
        FightController.OnActionCd2 -= OnNolATKCD;
        Destroy(gameObject);
    }
}
