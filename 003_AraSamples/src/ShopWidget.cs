/*
 * Runs the lottery shop screen. Load shows the coin and gem counts and works out the player's rank
 * tier from the first field of fight_1v1. It then takes single and ten-draw prices for skills (tag
 * 0) and materials (tag 1) from that tier's prize table rows. Each of the four buttons calls Check
 * with a (type, shopId) pair. Check lowers the shown coins, sends BuyShopItem to the server and,
 * on success, plays the chest animation. 2.8 seconds later the bought dialog opens with the
 * server's reply and user data is refreshed. While a request is pending, further purchases are
 * ignored.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店界面
/// </summary>
public class ShopWidget : ZWidget<ShopWidget>
{
    public BoughtDialog boughtDialog;//购买成功对话框

    public Button buyType01;//购买类型1
    public Button buyType02;//购买类型2
    public Button buyType03;//购买类型3
    public Button buyType04;//购买类型4

    public Text skillSingle;//单抽技能价格
    public Text skillTen;//10抽技能价格
    public Text materialSingle;//单抽技能价格
    public Text materialTen;//10抽技能价格

    public SkeletonGraphic singleBox;//单抽抽奖箱
    public ParticleSystem singleEff;//单抽特效
    public SkeletonGraphic tenBox;//10抽抽奖箱
    public ParticleSystem tenEff;//10抽特效
    public Image singleBoxImg;//单抽抽奖箱图片
    public Image tenBoxImg;//10抽抽奖箱图片

    public Button backBtn;//返回
    public RectTransform effectPos;//抽奖播放位置
    /// <summary>
    /// Created on the first Load and only replayed after that, so reopening the shop does not stack
    /// rotation tweens.
    /// </summary>
    private Tween centerIconRotate = null;
    public Image centerIcon;//中心点动画箱子

    public Text goldCount;//金币数量
    public Text diamandCount;//钻石数量

    public Button addGoldBtn;//金币商店
    public Button addDiamandBtn;//钻石商店

    public RectTransform rect;//需隐藏的商店按钮节点

    private List<int> skillIds = new List<int>();//技能id数组
    private List<int> numbs = new List<int>();//碎片数量数组

    private int lvId = 0;//段位ID（1-9）
    private int singleSkillPrice;//单抽技能价格
    private int tenSkillPrice;//10抽技能价格
    private int singleMaterialPrice;//单抽材料价格
    private int tenMaterialPrice;//10抽材料价格

    private bool blnEffectComplate = true;//等待动画完成
    /// <summary>
    /// False from sending BuyShopItem until its reply arrives. Check returns early during that
    /// time, so rapid clicks send only one request.
    /// </summary>
    private bool blnServerComplate = true;//等待服务器逻辑完成

    /// <summary>
    /// Raised on every click of button 2, even when Check refused the purchase.
    /// </summary>
    public CzfEvent OnBeginClickShop2Btn;//开始点击第2个按钮
    /// <summary>
    /// Raised when the bought dialog's scale-in tween starts.
    /// </summary>
    public CzfEvent OnEndShoping2;//结束第二个商店

    public override void Open()
    {
        base.Open();

        // Stops both draw particle effects before reloading, so a reopened screen shows no
        // leftover bursts.
        singleEff.Stop();
        tenEff.Stop();
        Load();
    }

    public void Load()
    {
        #region Data

        Hashtable userData = ZUserData.instance.GetUser();
        goldCount.text = Convert.ToString(HashtableTool.GetVal<int>(userData, "coin", 0));
        diamandCount.text = Convert.ToString(HashtableTool.GetVal<int>(userData, "gem", 0));

        // Only the first '|'-separated field is read. It is parsed as a number and truncated to
        // int before being mapped to a tier, so "1520.7|..." gives 1520.
        string one2one = HashtableTool.GetVal<string>(userData, "fight_1v1", null);
        string[] sNum = ZMethodTool.Split<string>(one2one, '|');
        float mask = Convert.ToSingle(sNum[0]);
        lvId = GamePara.GetDuanWei((int)mask);

        // All rows of the tier are scanned. If several rows share a tag, the last one enumerated
        // sets the prices. If none match, the prices from earlier loads stay.
        foreach (Hashtable item in GamePara.prizeguizetb.Values)
        {
            if (HashtableTool.GetVal<int>(item, "arenalv", 0) == lvId)
            {
                if (HashtableTool.GetVal<int>(item, "tag", 0) == 0)
                {
                    skillSingle.text = HashtableTool.GetVal<int>(item, "singleconsume", 0).ToString();
                    skillTen.text = HashtableTool.GetVal<int>(item, "tenconsume", 0).ToString();
                    singleSkillPrice = HashtableTool.GetVal<int>(item, "singleconsume", 0);
                    tenSkillPrice = HashtableTool.GetVal<int>(item, "tenconsume", 0);
                }
                if (HashtableTool.GetVal<int>(item, "tag", 0) == 1)
                {
                    materialSingle.text = HashtableTool.GetVal<int>(item, "singleconsume", 0).ToString();
                    materialTen.text = HashtableTool.GetVal<int>(item, "tenconsume", 0).ToString();
                    singleMaterialPrice = HashtableTool.GetVal<int>(item, "singleconsume", 0);
                    tenMaterialPrice = HashtableTool.GetVal<int>(item, "tenconsume", 0);
                }
            }
        }

        #endregion Data

        // Each handler is removed and then added again, so repeated Load calls never bind a click
        // twice.
        buyType01.onClick.RemoveListener(OnClickBtn01);
        buyType01.onClick.AddListener(OnClickBtn01);

        buyType02.onClick.RemoveListener(OnClickBtn02);
        buyType02.onClick.AddListener(OnClickBtn02);

        buyType03.onClick.RemoveListener(OnClickBtn03);
        buyType03.onClick.AddListener(OnClickBtn03);

        buyType04.onClick.RemoveListener(OnClickBtn04);
        buyType04.onClick.AddListener(OnClickBtn04);

        backBtn.onClick.RemoveListener(OnClickBackBtn);
        backBtn.onClick.AddListener(OnClickBackBtn);

        addGoldBtn.onClick.RemoveListener(OnClickAddGoldBtn);
        addGoldBtn.onClick.AddListener(OnClickAddGoldBtn);

        addDiamandBtn.onClick.RemoveListener(OnClickAddDiamandBtn);
        addDiamandBtn.onClick.AddListener(OnClickAddDiamandBtn);

        // Rotates by -360 degrees on z over 5 seconds, looping forever (-1) with linear easing:
        // one full turn every 5 seconds.
        if (centerIconRotate == null)
            centerIconRotate = centerIcon.transform.DOLocalRotate(new Vector3(0, 0, -360), 5f, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
        centerIconRotate.Play();
    }

    #region Click

    /// <summary>
    /// 点击按钮1
    /// </summary>
    private void OnClickBtn01()
    {
        Check(0, 0);
    }

    /// <summary>
    /// 点击按钮2
    /// </summary>
    private void OnClickBtn02()
    {
        Check(0, 1);

        //回调开发指引
        if (OnBeginClickShop2Btn != null)
        {
            OnBeginClickShop2Btn();
        }
    }

    /// <summary>
    /// 点击按钮3
    /// </summary>
    private void OnClickBtn03()
    {
        Check(1, 0);
    }

    /// <summary>
    /// 点击按钮4
    /// </summary>
    private void OnClickBtn04()
    {
        Check(1, 1);
    }

    #endregion Click

    /// <summary>
    /// 检测购买
    /// </summary>
    /// <param name="type"></param>
    /// <param name="shopId"></param>
    private void Check(int type, int shopId)
    {
        // Ignores clicks while a BuyShopItem request is still pending.
        if (!blnServerComplate)
            return;
        int nowGold = HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), "coin", 0);

        skillIds.Clear();
        numbs.Clear();
        int price;
        // Type 0 picks skill prices and any other type picks material prices. ShopId 0 picks the
        // single draw and any other value the ten draw. Example: button 4 calls Check(1, 1) and is
        // charged tenMaterialPrice.
        if (type == 0)
        {
            if (shopId == 0)
            {
                price = singleSkillPrice;
            }
            else
            {
                price = tenSkillPrice;
            }
        }
        else
        {
            if (shopId == 0)
            {
                price = singleMaterialPrice;
            }
            else
            {
                price = tenMaterialPrice;
            }
        }
        // The price is compared with the coin balance. When coins are short, a dialog opens and no
        // request is sent.
        if (nowGold < price)
        {
            ZUITool.instance.DialogOpen("您的金币不足");
            return;
        }
        // Only the shown count is lowered here; stored user data is refreshed later, and the text
        // is put back if the server call fails.
        goldCount.text = (nowGold - price).ToString();

        //在服务器计算出配置BuyShopItem
        blnEffectComplate = blnServerComplate = false;//没有播放动画
        // The callback gets a status, where 0 means success, and a payload. On success the payload
        // is kept in config for ShowBoughtDialog. type and shopId are sent as the call's
        // arguments.
        ZServer.instance.CallWithoutMask("BuyShopItem", (arg1, arg2) =>
        {
            blnServerComplate = true;
            if (arg1 == 0)
            {
                config = (Hashtable)arg2;
                PlayAnimation(shopId);//播放动画
            }
            else
            {
                //调用服务器失败
                Debug.Log("调用服务器失败");
                goldCount.text = nowGold.ToString();
            }
        }, type, shopId);
    }

    /// <summary>
    /// The latest successful BuyShopItem reply, read when the bought dialog opens.
    /// </summary>
    private Hashtable config;

    /// <summary>
    /// 填充配置
    /// </summary>
    private void ShowBoughtDialog()
    {
        // Shows and fills the dialog and refreshes fragment info, then user info. It scales the
        // dialog in with a bounce and closes the input mask one second later.
        boughtDialog.gameObject.SetActive(true);
        boughtDialog.Load(config);

        //刷新碎片
        ZUserData.instance.FlushMargeInfos(() =>
        {
            //刷新用户数据
            ZUserData.instance.FlushUserInfo();
        });

        //播放动画
        boughtDialog.dialog.transform.localScale = Vector3.zero;
        boughtDialog.dialog.transform.DOScale(1f, 1f).SetEase(Ease.OutBounce).OnStart(
            () =>
            {
                ZSoundTool.instance.PlaySound("skill_lvup", ZSoundTool.SoundType.ui);

                //回调开发指引
                if (OnEndShoping2 != null)
                    OnEndShoping2();
            }
            );

        // Stopping any earlier timer leaves only one pending mask close.
        if (maskTask != null)
            StopCoroutine(maskTask);
        maskTask = StartCoroutine(MyTask());
    }

    private Coroutine maskTask;

    private IEnumerator MyTask()
    {
        yield return new WaitForSeconds(1f);
        ZUITool.instance.CloseLucidMask();
    }

    private static System.Action re;

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    private void OnClickBackBtn()
    {
        ZUITool.instance.OpenWidget<MainWidge>(true);
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
    }

    /// <summary>
    /// 点击金币商店
    /// </summary>
    private void OnClickAddGoldBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    /// <summary>
    /// 点击钻石商店
    /// </summary>
    private void OnClickAddDiamandBtn()
    {
        ZUITool.instance.DialogOpen("功能未开放");
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="shopId"></param>
    public void PlayAnimation(int shopId)
    {
        // MyTask closes this mask one second after the dialog appears, so input stays blocked for
        // about 3.8 seconds in total.
        ZUITool.instance.OpenLucidMask();//打开遮罩
        // Both chest images start again at y -100 before the chosen one rises.
        singleBoxImg.rectTransform.localPosition = new Vector3(0, -100, 0);
        tenBoxImg.rectTransform.localPosition = new Vector3(0, -100, 0);

        Sequence mySequence = DOTween.Sequence();//创建一个动画队列

        //隐藏购买按钮
        HideBuyBtn();
        //判断播放哪个
        if (shopId == 0)
        {
            singleBoxImg.gameObject.SetActive(true);
            tenBoxImg.gameObject.SetActive(false);

            // Rises to y 200 while scaling to 1 over 0.8 s, then drops to y 102 in 0.2 s. On
            // landing the image is scaled to zero at once, and the Spine chest plays animation6
            // with its particles.
            Tweener mytweenerUp = singleBoxImg.rectTransform.DOLocalMoveY(200, 0.8f);
            Tweener TitleScale = singleBoxImg.rectTransform.DOScale(Vector3.one, 0.8f);
            Tweener mytweenerDown = singleBoxImg.rectTransform.DOLocalMoveY(102, 0.2f).OnComplete(() =>
            {
                singleBoxImg.rectTransform.DOScale(Vector3.zero, 0f);

                singleBox.gameObject.SetActive(true);

                singleBox.AnimationState.SetAnimation(0, "animation6", false);
                singleEff.Play();
            });
            mySequence.Append(mytweenerUp);//将动画加到队列
            mySequence.Join(TitleScale);
            mySequence.Append(mytweenerDown);
        }
        else
        {
            singleBoxImg.gameObject.SetActive(false);
            tenBoxImg.gameObject.SetActive(true);

            Tweener mytweenerUp = tenBoxImg.rectTransform.DOLocalMoveY(200, 0.8f);
            Tweener TitleScale = tenBoxImg.rectTransform.DOScale(Vector3.one, 0.8f);
            // Same as the single draw, but lands at y 101 and plays animation7.
            Tweener mytweenerDown = tenBoxImg.rectTransform.DOLocalMoveY(101, 0.2f).OnComplete(() =>
            {
                tenBoxImg.rectTransform.DOScale(Vector3.zero, 0f);

                tenBox.gameObject.SetActive(true);
                tenBox.AnimationState.SetAnimation(0, "animation7", false);
                tenEff.Play();
            });
            mySequence.Append(mytweenerUp);//将动画加到队列
            mySequence.Join(TitleScale);
            mySequence.Append(mytweenerDown);
        }

        //打开对话框
        StartCoroutine(OpenDialogTask());
    }

    /// <summary>
    /// 弹出对话框
    /// </summary>
    /// <returns></returns>
    private IEnumerator OpenDialogTask()
    {
        // A fixed delay from the start of the animation, not tied to when the Spine animation
        // ends; the 1 s chest tween is finished well before it.
        yield return new WaitForSeconds(2.8f);
        ShowBoughtDialog();
    }

    /// <summary>
    /// 显示购买按钮
    /// </summary>
    public void ShowBuyBtn()
    {
        rect.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏购买按钮
    /// </summary>
    public void HideBuyBtn()
    {
        // PlayAnimation calls this at its start, so the purchase buttons stay hidden until
        // ShowBuyBtn is called.
        rect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 打开购买页面重置抽奖箱
    /// </summary>
    public void Infi()
    {
        // Hides both Spine chests, clears their starting animations and stops both particle
        // effects, returning the draw area to its idle state.
        singleBox.gameObject.SetActive(false);
        tenBox.gameObject.SetActive(false);
        singleBox.startingAnimation = null;
        tenBox.startingAnimation = null;
        singleEff.Stop();
        tenEff.Stop();
    }

    public override void Close()
    {
        // Hides the bought dialog before the base close, so it is not still showing the next time
        // the shop opens.
        boughtDialog.gameObject.SetActive(false);

        base.Close();
    }
}
