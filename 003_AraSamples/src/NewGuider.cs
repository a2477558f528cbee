/*
 * Drives a tutorial overlay keyed by step number: Load picks a text, a guide sprite that slides in
 * with a speech bubble, optional finger animations, and a continuation callback for each step. A
 * step continues either as soon as its bubble has popped or on the next tap on the dim mask, which
 * is held in the one-shot bgClick field. LucencyArea and LucencyAreaFight size the overlay and cut
 * a rectangular hole in the mask, and CloseMask hides everything and drops any pending tap
 * continuation. The mode-select step waits instead for modelClick, whose argument depends on which
 * of the two mode panels was last tapped. Only one finger tween is tracked at a time, in dragTask.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewGuider : CzfSingleton<NewGuider>
{
    /// <summary>
    /// Mask strips that LucencyAreaBase places around the hole; Awake gives each one a tap trigger
    /// that feeds BgClick_Handle.
    /// </summary>
    public RectTransform bg1;
    public RectTransform bg2;
    public RectTransform bg3;
    public RectTransform bg4;
    public RectTransform mark;
    public RectTransform fingerImg;
    public RectTransform tipsFX;
    public RectTransform ghostImg1;
    public Text tipLabel;
    public RectTransform tipLabelBg1;

    /// <summary>
    /// Pending tap continuation: Load sets it after a bubble finishes, BgClick_Handle runs it once
    /// and clears it, and CloseMask also clears it.
    /// </summary>
    private Action bgClick;
    /// <summary>
    /// Set only by step 400; it receives 0 or 1 from modelClickButton, depending on which mode
    /// panel is selected.
    /// </summary>
    private Action<int> modelClick;
    /// <summary>
    /// The looping finger tween from DragFinger or PingPongFinger, kept so that StopDrag can kill
    /// it before another one starts.
    /// </summary>
    private Sequence dragTask;
    /// <summary>
    /// Cached in Awake. Load and the mask methods read its rect, so they must not run before Awake.
    /// </summary>
    private RectTransform myRect;

    /// <summary>
    /// Strips that cover the canvas margin outside this overlay's own rect.
    /// </summary>
    public RectTransform outBg1;
    public RectTransform outBg2;
    public RectTransform outBg3;
    public RectTransform outBg4;

    public RectTransform modelSelectPanel;
    public RectTransform leftModeRect;
    public RectTransform rightModeRect;
    public Button modelClickButton;

    /// <summary>
    /// The guide's off-screen rest point: its y matches the -520 start height used by Animation,
    /// and AnimationOut returns the guide here.
    /// </summary>
    private Vector2 starPos1 = new Vector2(-230, -520);
    private static CzfEvent qy;

    /// <summary>
    /// Runs the wiring once. It adds tap triggers to the mask strips and click triggers to the two
    /// mode panels. It also preselects the left panel, so the button's default report of 0 matches
    /// what is shown.
    /// </summary>
    private void Awake()
    {
        AddBgClickListenetr(bg1);
        AddBgClickListenetr(bg2);
        AddBgClickListenetr(bg3);
        AddBgClickListenetr(bg4);
        myRect = GetComponent<RectTransform>();
        AddListener(leftModeRect, EventTriggerType.PointerClick, temp =>
        {
            ModelTypeClick(0, leftModeRect, rightModeRect);
        });
        AddListener(rightModeRect, EventTriggerType.PointerClick, temp =>
        {
            ModelTypeClick(1, rightModeRect, leftModeRect);
        });
        SetTargetModelRect(leftModeRect, true);
        SetTargetModelRect(rightModeRect, false);
        modelClickButton.onClick.RemoveAllListeners();
        modelClickButton.onClick.AddListener(() =>
        {
            if (modelClick != null)
            {
                modelClick(0);
            }
        });
    }

    /// <summary>
    /// Each strip gets its own click entry, so a tap anywhere on the dim area outside the hole
    /// reaches BgClick_Handle.
    /// </summary>
    private void AddBgClickListenetr(RectTransform bg)
    {
        var trigger = bg.gameObject.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.RemoveListener(BgClick_Handle);
        entry.callback.AddListener(BgClick_Handle);
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Reuses the target's EventTrigger and its existing entry for this event type, creating them
    /// only when missing. Removing before adding keeps the same delegate instance from being
    /// registered twice.
    /// </summary>
    private void AddListener(RectTransform target, EventTriggerType eventTriggerType, UnityEngine.Events.UnityAction<BaseEventData> func)
    {
        var trigger = target.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = target.gameObject.AddComponent<EventTrigger>();
        }
        EventTrigger.Entry entry = null;
        foreach (var item in trigger.triggers)
        {
            if (item.eventID == eventTriggerType)
            {
                entry = item;
                break;
            }
        }
        if (entry == null)
        {
            entry = new EventTrigger.Entry();
            entry.eventID = eventTriggerType;
            trigger.triggers.Add(entry);
        }
        entry.callback.RemoveListener(func);
        entry.callback.AddListener(func);
    }

    /// <summary>
    /// One-shot: bgClick is cleared after it runs, so further taps do nothing until Load arms it
    /// again. A new value assigned synchronously inside the call would be cleared as well.
    /// </summary>
    private void BgClick_Handle(BaseEventData data)
    {
        if (bgClick != null)
        {
            bgClick();
            bgClick = null;
        }
    }

    /// <summary>
    /// Highlights the tapped panel and dims the other, then rebinds the confirm button so it
    /// reports this panel's type (0 for left, 1 for right) to modelClick. Dropping the old runtime
    /// listener first means only the latest choice is reported.
    /// </summary>
    private void ModelTypeClick(int type, RectTransform target, RectTransform other)
    {
        SetTargetModelRect(target, true);
        SetTargetModelRect(other, false);
        modelClickButton.onClick.RemoveAllListeners();
        modelClickButton.onClick.AddListener(() =>
        {
            if (modelClick != null)
            {
                modelClick(type);
            }
        });
    }

    /// <summary>
    /// Expects the target to carry an Image and to have at least two children, with an Image on the
    /// second. The selected state shows the child icon and hides the frame; the unselected state
    /// does the reverse.
    /// </summary>
    private void SetTargetModelRect(RectTransform target, bool showState)
    {
        var item = target.GetComponent<Image>();
        var iconImage = target.GetChild(1).GetComponent<Image>();
        item.enabled = !showState;
        iconImage.enabled = showState;
    }

    /// <summary>
    /// Steps that wrap action in a bgClick assignment wait for a mask tap after the bubble appears.
    /// Steps that pass action straight through continue once the bubble has popped, about 1 s in
    /// for Animation or 0.2 s for AnimationTip. Step 10401 and any unlisted step number call action
    /// at once, so the caller's sequence is not blocked.
    /// </summary>
    public void Load(int step, CzfEvent action)
    {
        // Combining with an empty delegate makes action non-null, so the later action() calls
        // cannot throw even if the caller passed null.
        action += () => { };
        switch (step)
        {
            case 0:
                // The tap handler is armed only when the bubble has finished scaling in, so taps
                // made during the slide-in do nothing.
                Animation(-230, -200, "真是倒霉，昨天喝醉酒出去打猎\n居然被野猪拱死了", () =>
                {
                    bgClick = () =>
                    {
                        action();
                    };
                });
                break;
            case 1:
                AnimationTip("嗨！醒一醒！从今天开始\n你就是这个卢瑟城的新领主了\n快去训练场看看", () => { bgClick = () => { action(); }; });
                break;
            case 2:
                AnimationTip("卢瑟第一勇士兼厨师长\n兼花匠的黄金骑士还在等你呢", action);
                break;
            case 100:
                Animation(-169, -30, "先来试试基础操作\n使用摇杆移动到最高的平台上去", action);
                ShowMarkByFightWorldPos(-14, 3.3f);
                break;
            case 102:
                Animation(142, -278, "很好，接下来\n点击屏幕攻击敌人", action);
                break;
            case 104:
                Animation(134, -230, "英雄的普通攻击之间\n有一定间隔,现在按住\n屏幕连续发动普通攻击", action);
                break;
            case 10401:
                action();
                break;
            case 107:
                Animation(-230, -200, "哦不，旋风术吹开了我们的攻击\n等旋风消失后再发动攻击吧", action);
                break;
            case 109:
                Animation(18, -186, "旋风终于消失了\n快释放技能\n给他点厉害瞧瞧", action);
                break;
            case 111:
                Animation(-230, -200, "穿刺之枪拥有很强的穿\n透力,拖动图标释放技能\n破坏敌人的城堡", action);
                // The finger drags from the skill button's world position to the UI-space center
                // of a fight-world bounds. The tips effect sits on the button itself with zero
                // size, so SetTips adds no offset.
                var skillRect = ZWidget<GameWidget>.instance.skillItems[80023].transform.position;
                var skillEndPos = NewGuiderControllerTools.FWPosToUIWPos(NewGuiderController.param_Play1_Skill80023_AttackTo_Bounds.center);
                var guiSkillPos = NewGuiderControllerTools.FWFUIWPosToGUIPos(skillRect);
                Debug.Log(guiSkillPos + " " + skillRect);
                SetTips(guiSkillPos.x, guiSkillPos.y, 0, 0);
                DragFinger(skillRect, skillEndPos);
                break;
            case 113:
                Animation(-302, -50, "能量不太够了\n射击这些发亮的光球\n击破它们可以回复能量", action);
                break;
            case 115:
                Animation(-302, -50, "现在能量充足\n一口气终结战斗", () => { bgClick = () => { action(); }; });
                break;
            case 201:
                Animation(-138, -340, "新的英雄加入了\n让我们去入手一些技能\n作为给他的礼物", action);
                break;
            case 202:
                Animation(-250, -186, "打开一个黄金宝箱试试你的运气", action);
                break;
            case 205:
                Animation(103, -348, "运气不错！\n快把刚获得的技能配置上", () => { bgClick = () => { action(); }; });
                break;
            case 209:
                Animation(-293, 110, "退出", action);
                break;
            case 210:
                Animation(-386, -258, "点击进入技能配置界面", action);
                break;
            case 212:
                Animation(-187, -168, "圣光之枪大幅强化\n了伤害和穿透力", action);
                break;
            case 21201:
                Animation(0, -346, "开宝箱好像还获得了一些材料\n不如升级下技能吧!", action);
                break;
            case 21202:
                Animation(-230, -200, "技能升级了,骑士也获得了经验值\n当英雄获得足够的经验就会变得更强", () => { bgClick = () => { action(); }; });
                break;
            case 213:
                Animation(-372, 40, "让我们回到实战中试试", action);
                break;
            case 230:
                Animation(-230, -200, "开始战斗！", action);
                break;
            case 233:
                Animation(-108, -298, "这次的敌人是冥火游侠\n小心他的连续攻击", () => { bgClick = () => { action(); }; });
                break;
            case 234:
                Animation(-176, -228, "试一下进阶技能的威力吧\n首先点击加号进行技能进阶", action);
                break;
            case 23402:
                // This step shows no bubble and does not call action here; it only points the tips
                // effect at the drag target and loops the finger. With a 1334 by 750 rect the tip
                // box is 100 by about 56.2, so SetTips shifts the effect 50 right and about 28.1
                // down.
                var skillRect2 = ZWidget<GameWidget>.instance.skillItems[80010].transform.position;
                var skillEndPos2 = NewGuiderControllerTools.FWPosToUIWPos(NewGuiderController.param_Play2_Skill80013_AttackTo_Bounds.center);
                var guiEndPos2 = NewGuiderControllerTools.FWFUIWPosToGUIPos(skillEndPos2);
                SetTips(guiEndPos2.x, guiEndPos2.y, 100, 100 * myRect.rect.height / myRect.rect.width);
                DragFinger(skillRect2, skillEndPos2);
                break;
            case 237:
                Animation(-8, -40, "敌人逃到了地面,\n这下他会受到我\n们弩箭的持续射击", () => { bgClick = () => { action(); }; });
                break;
            case 238:
                Animation(-128, 7, "所有的攻击都是可以被怼掉的\n一边破解他的攻击一边击败他！", () => { bgClick = () => { action(); }; });
                break;
            case 301:
                Animation(-369, -196, "通用技能解锁了\n快去把刚才获得\n的通用技能装备上", action);
                break;
            case 302:
                Animation(200, -285, "点击选择通用技能", action);
                break;
            case 303:
                Animation(-283, -316, "水晶墙可以有效\n阻挡投射物", action);
                break;
            case 304:
                Animation(-233, 118, "让我们去训练战中试试", action);
                break;
            case 330:
                Animation(-230, -200, "开始战斗！", action);
                break;
            case 332:
                Animation(-4, 6, "最后的考验\n就是击败你自己！", action);
                break;
            case 334:
                Animation(-308, -297, "圣光之枪!?\n快拖动释放水晶墙\n阻挡住它！", action);
                // Same layout as step 23402, but the bubble is shown as well and action runs when
                // it pops.
                var skillRect3 = ZWidget<GameWidget>.instance.skillItems[30012].transform.position;
                var skillEndPos3 = NewGuiderControllerTools.FWPosToUIWPos(NewGuiderController.param_Play3_Skill30012_AttackTo_Bounds.center);
                var guiEndPos3 = NewGuiderControllerTools.FWFUIWPosToGUIPos(skillEndPos3);
                SetTips(guiEndPos3.x, guiEndPos3.y, 100, 100 * myRect.rect.height / myRect.rect.width);
                DragFinger(skillRect3, skillEndPos3);
                break;
            case 337:
                Animation(-123, -85, "干得漂亮!\n灵活使用通用技能,可以\n帮你应对各种突发情况", () => { bgClick = () => { action(); }; });
                break;
            case 338:
                Animation(58, -346, "使用技能会积攒怒气\n攒满后便可以释放英雄技", action);
                break;
            case 341:
                Animation(-123, 60, "很好，我们极大地削弱了敌人\n一鼓作气拿下胜利吧", () => { bgClick = () => { action(); }; });
                break;
            case 350:
                Animation(-386, -258, "万幸!还有两位英雄\n效忠于你,快去见见他们!", action);
                break;
            case 35001:
                Animation(-128, 7, "秘境公主专程来到大陆\n寻找绘画的灵感!", action);
                break;
            case 351:
                AnimationTip("冥火游侠已经迫不及待\n想要去寻找新的敌人了!", action);
                break;
            case 352:
                Animation(200, 0, "即刻出击!", action);
                break;
            case 353:
                Animation(-233, 118, "让我们看看他的表现吧", action);
                break;
            case 400:
                // Shows the mode panel and waits for modelClickButton. Type 0 (left panel) sets
                // ControlModel true and type 1 sets it false; the panel is then hidden and action
                // runs.
                modelSelectPanel.gameObject.SetActive(true);
                modelClick = (int type) =>
                {
                    ZUserData.instance.ControlModel = type == 0 ? true : false;
                    modelSelectPanel.gameObject.SetActive(false);
                    action();
                };
                break;
            case 100000:
                Animation(-108, -298, "有个坏消息\n咱们城邦破产啦\n隔壁领主劳埃王就要打进来了！", () => { bgClick = () => { action(); }; });
                break;
            case 99998:
                AnimationTip("王国的未来全靠你了\n尽快拿到国王头衔\n成为卢瑟之王吧！", () => { bgClick = () => { action(); }; });
                break;
            default:
                action();
                break;
        }
    }

    /// <summary>
    /// Kill(false) stops the tween without jumping it to its end values. The finger is hidden only
    /// when a tween was actually running.
    /// </summary>
    public void StopDrag()
    {
        if (dragTask != null)
        {
            dragTask.Kill(false);
            dragTask = null;
            fingerImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Positions are world positions, and Vector3 arguments lose their z. Each loop starts the
    /// finger 0.3 units right and down of pos1 at scale 1.2. It eases onto pos1 while shrinking to
    /// 1 over 0.5 s (Insert at 0 makes the two overlap), waits 0.1 s, then slides to pos2 over 1.5
    /// s. That is about 2.1 s per loop, restarting forever; StopDrag is called before the finger is
    /// shown, because StopDrag hides it.
    /// </summary>
    public void DragFinger(Vector2 pos1, Vector2 pos2)
    {
        fingerImg.localEulerAngles = fingerImg.localEulerAngles.SetZ(0);
        StopDrag();
        fingerImg.gameObject.SetActive(true);
        fingerImg.position = pos1 + new Vector2(0.3f, -0.3f);
        fingerImg.localScale = Vector3.one * 1.2f;
        var seq = DOTween.Sequence();
        seq.Append(fingerImg.DOMove(pos1, 0.5f));
        seq.Insert(0, fingerImg.DOScale(1, 0.5f));
        seq.Append(fingerImg.DOMove(pos2, 1.5f).SetDelay(0.1f));
        seq.SetLoops(-1);
        dragTask = seq;
    }

    /// <summary>
    /// Anchored-position variant: moves the finger from (x0, y0) to (x1, y1) in 0.5 s and back
    /// again, looping forever.
    /// </summary>
    public void PingPongFinger(float x0, float y0, float x1, float y1)
    {
        StopDrag();
        fingerImg.gameObject.SetActive(true);
        var rect = fingerImg.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x0, y0);
        var seq = DOTween.Sequence();
        seq.Append(rect.DOAnchorPos(new Vector2(x1, y1), 0.5f));
        seq.SetLoops(-1, LoopType.Yoyo);

        dragTask = seq;
    }

    /// <summary>
    /// Places the tips effect at the center of a box whose top-left corner is (x, y), with the box
    /// extending down from y. Zero width and height put the effect exactly at (x, y).
    /// </summary>
    public void SetTips(float x, float y, float width, float height)
    {
        tipsFX.gameObject.SetActive(true);
        Vector2 anchoredPosition = new Vector2(x + width / 2, y - height / 2);
        tipsFX.anchoredPosition = anchoredPosition;
    }

    public void ShowMarkByFightWorldPos(float x, float y)
    {
        mark.position = new Vector3(x, y, mark.position.z);
        mark.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fight layout: the rect is centered horizontally at 1334 wide and stretched to its parent's
    /// full height. LucencyArea instead fixes it at 1334 by 750 around the parent's center.
    /// </summary>
    public void LucencyAreaFight(float x, float y, float width, float height)
    {
        myRect.anchorMin = new Vector2(0.5f, 0);
        myRect.anchorMax = new Vector2(0.5f, 1f);
        myRect.sizeDelta = new Vector2(1334, 0);
        LucencyAreaBase(x, y, width, height);
    }

    public void LucencyArea(float x, float y, float width, float height)
    {
        myRect.anchorMin = new Vector2(0.5f, 0.5f);
        myRect.anchorMax = new Vector2(0.5f, 0.5f);
        myRect.sizeDelta = new Vector2(1334, 750);
        LucencyAreaBase(x, y, width, height);
    }

    /// <summary>
    /// Cuts a hole with top-left corner (x, y) in a w by h mask: bg1 above, bg2 below, bg3 left and
    /// bg4 right. The heights -y, height and h + y - height sum to h, and the widths x, width and w
    /// - x - width sum to w. For example, w 1334, h 750 and hole (100, -200, 300, 150) give bg1
    /// 1334 by 200, bg2 at y -350 1334 by 400, bg3 100 by 150, and bg4 at x 400 934 by 150.
    /// </summary>
    private void LucencyAreaBase(float x, float y, float width, float height)
    {
        bg1.gameObject.SetActive(true);
        bg2.gameObject.SetActive(true);
        bg3.gameObject.SetActive(true);
        bg4.gameObject.SetActive(true);
        outBg1.gameObject.SetActive(true);
        outBg2.gameObject.SetActive(true);
        outBg3.gameObject.SetActive(true);
        outBg4.gameObject.SetActive(true);

        float w = myRect.rect.size.x;
        float h = myRect.rect.size.y;
        // A hole with positive size also gets the tips effect and a finger that bounces from the
        // hole's center toward the lower right, by a quarter of the finger's own size. A zero-size
        // call only reshapes the mask.
        if (width > 0 && height > 0)
        {
            tipsFX.gameObject.SetActive(true);
            SetTips(x, y, width, height);

            fingerImg.gameObject.SetActive(true);
            fingerImg.anchoredPosition = new Vector2(x + width / 2, y - height / 2);

            float x0 = x + width / 2;
            float y0 = y - height / 2;
            float x1 = x + width / 2 + fingerImg.rect.width / 4;
            float y1 = y - height / 2 - fingerImg.rect.height / 4;
            fingerImg.localEulerAngles = fingerImg.localEulerAngles.SetZ(0);
            PingPongFinger(x0, y0, x1, y1);
        }
        else
        {
            tipsFX.gameObject.SetActive(false);
            fingerImg.gameObject.SetActive(false);
        }
        bg1.anchoredPosition = Vector3.zero;
        bg2.anchoredPosition = new Vector2(0, y - height);
        bg3.anchoredPosition = new Vector2(0, y);
        bg4.anchoredPosition = new Vector2(x + width, y);

        bg1.sizeDelta = new Vector2(w, -y);
        bg2.sizeDelta = new Vector2(w, h + y - height);
        bg3.sizeDelta = new Vector2(x, height);
        bg4.sizeDelta = new Vector2(w - x - width, height);

        // The outer strips fill the margin between this rect and the canvas; pStretch and hStretch
        // are half the extra width and height. For example, a 1500 by 800 canvas around a 1334 by
        // 750 rect gives 83 and 25. Each strip is anchored to one edge of its parent and pushed
        // out by those margins, and outBg1 and outBg2 also span the extra width, which covers the
        // corners.
        RectTransform canvasRect = ZUITool.instance.SCanvas.GetComponent<RectTransform>();
        float cw = canvasRect.rect.size.x;
        float ch = canvasRect.rect.size.y;
        float pStretch = (cw - w) / 2;
        float hStretch = (ch - h) / 2;
        outBg1.anchorMin = new Vector2(0, 1f);
        outBg1.anchorMax = new Vector2(1, 1f);
        outBg1.offsetMin = new Vector2(-pStretch, 0);
        outBg1.offsetMax = new Vector2(pStretch, hStretch);

        outBg2.anchorMin = new Vector2(0, 0);
        outBg2.anchorMax = new Vector2(1, 0);
        outBg2.offsetMin = new Vector2(-pStretch, -hStretch);
        outBg2.offsetMax = new Vector2(pStretch, 0);

        outBg3.anchorMin = new Vector2(0, 0);
        outBg3.anchorMax = new Vector2(0, 1);
        outBg3.offsetMin = new Vector2(-pStretch, 0);
        outBg3.offsetMax = new Vector2(0, 0);

        outBg4.anchorMin = new Vector2(1f, 0);
        outBg4.anchorMax = new Vector2(1f, 1);
        outBg4.offsetMin = new Vector2(0, 0);
        outBg4.offsetMax = new Vector2(pStretch, 0);
    }

    /// <summary>
    /// Hides every overlay part and clears bgClick, so a tap continuation armed by Load can no
    /// longer fire. modelClick is left as it is.
    /// </summary>
    public void CloseMask()
    {
        bg1.gameObject.SetActive(false);
        bg2.gameObject.SetActive(false);
        bg3.gameObject.SetActive(false);
        bg4.gameObject.SetActive(false);
        outBg1.gameObject.SetActive(false);
        outBg2.gameObject.SetActive(false);
        outBg3.gameObject.SetActive(false);
        outBg4.gameObject.SetActive(false);
        mark.gameObject.SetActive(false);
        ghostImg1.gameObject.SetActive(false);
        fingerImg.gameObject.SetActive(false);
        tipsFX.gameObject.SetActive(false);
        modelSelectPanel.gameObject.SetActive(false);

        bgClick = null;
    }

    public void HiddenMark()
    {
        mark.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the finger and the tips effect but leaves any tween in dragTask running; StopDrag is
    /// what kills it.
    /// </summary>
    public void HiddenFinger()
    {
        fingerImg.gameObject.SetActive(false);
        tipsFX.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the bubble at once, then slides the guide back to starPos1 over 0.8 s before calling
    /// action.
    /// </summary>
    public void AnimationOut(CzfEvent action)
    {
        tipLabelBg1.localScale = Vector3.zero;
        ghostImg1.DOLocalMove(starPos1, 0.8f).OnComplete(() =>
        {
            if (action != null)
            {
                action();
            }
        });
    }

    /// <summary>
    /// The guide starts at height -520 below its target and rises with an overshooting ease for 0.8
    /// s. Only then is the text set and the bubble scaled in over 0.2 s, and action runs after
    /// that, about 1 s in total.
    /// </summary>
    public void Animation(float posX, float posY, string str, CzfEvent action)
    {
        ghostImg1.gameObject.SetActive(true);
        ghostImg1.localPosition = new Vector3(posX, -520, 0);
        tipLabelBg1.localScale = Vector3.zero;

        ghostImg1.DOLocalMove(new Vector3(posX, posY, 0), 0.8f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            tipLabel.text = str;
            tipLabelBg1.DOScale(Vector2.one, 0.2f).OnComplete(() =>
            {
                if (action != null)
                {
                    action();
                }
            });
        });
    }

    /// <summary>
    /// Keeps the guide where it already stands and only swaps the text and pops the bubble, so
    /// action runs after 0.2 s.
    /// </summary>
    public void AnimationTip(string str, CzfEvent action)
    {
        ghostImg1.gameObject.SetActive(true);
        tipLabelBg1.localScale = Vector3.zero;
        tipLabel.text = str;
        tipLabelBg1.DOScale(Vector2.one, 0.2f).OnComplete(() =>
        {
            if (action != null)
            {
                action();
            }
        });
    }
}
