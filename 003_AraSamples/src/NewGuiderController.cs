/*
 * Runs a staged tutorial keyed by an integer stage number. At Start, every private parameterless
 * method named GuiderPage_<number> is collected by reflection. Update then calls the method for
 * the current number on each frame while canCallNext is open. Each page either returns early to
 * poll for a scene, widget or battle state, or it closes canCallNext, starts an overlay text task,
 * mask, player task or AI action, and sets the next number from a callback. Scene loads record the
 * scene name and send unfinished stages back to the start of their chapter; chapter ends are saved
 * locally and to the server through UpdateGuiderID.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;

/// <summary>
/// 新手引导控制器
/// </summary>
public class NewGuiderController : MonoBehaviour
{
    #region Inspector面板可控参数

    #region 基础参数配置

    /// <summary>
    /// 开始引导编号
    /// </summary>
    [Header("开始引导编号")]
    public int startNewGuiderNum = 0;

    /// <summary>
    /// 当指定引导编号时是否自动更新数据库数据
    /// </summary>
    [Header("执行期间是否更新数据库")]
    public bool updateGuiderNum = true;

    #endregion

    #region 公共可复用遮罩

    /// <summary>
    /// 全遮罩
    /// </summary>
    private Bounds param_ALL_UIMask_Bounds = new Bounds(Vector2.zero, Vector2.zero);

    /// <summary>
    /// 开始对战按钮
    /// </summary>
    private Bounds param_StartPlay_UIMask_Bounds = new Bounds(new Vector2(20f, -350f), new Vector2(70f, 70f));

    /// <summary>
    /// 好友摇一摇引导UI
    /// </summary>
    private Bounds param_Rocking_UIMask_Bounds = new Bounds(new Vector2(0f, -420f), new Vector2(260f, 210));

    /// <summary>
    /// 进入查找按钮
    /// </summary>
    private Bounds param_InSearchBtn_UIMask_Bounds = new Bounds(new Vector2(130f, -530f), new Vector2(100f, 130f));

    /// <summary>
    /// 离开搜索按钮
    /// </summary>
    private Bounds param_OutSearchBtn_UIMask_Bounds = new Bounds(Vector2.zero, new Vector2(150f, 100f));

    /// <summary>
    /// 进入技能按钮
    /// </summary>
    private Bounds param_InSkillBtn_UIMask_Bounds = new Bounds(new Vector2(490f, -520f), new Vector2(100f, 100f));

    /// <summary>
    /// 技能UI技能按钮UI
    /// </summary>
    private Bounds param_SkillBtn4Click_UIMask_Bounds = new Bounds(new Vector2(980f, -500f), new Vector2(150f, 150f));

    /// <summary>
    /// 技能UI技能介绍弹窗
    /// </summary>
    private Bounds param_SkillDialog0Click_UIMask_Bounds = new Bounds(new Vector3(537.6f, -160f), new Vector3(120f, 280f));

    /// <summary>
    /// 技能UI技能升级按钮UI
    /// </summary>
    private Bounds param_SkillLvUPClick_UIMask_Bounds = new Bounds(new Vector3(620f, -522f), new Vector3(200f, 50f));

    /// <summary>
    /// 技能UI滚动，第一个方块
    /// </summary>
    private Bounds param_SkillBlock1_UIMask_Bounds = new Bounds(new Vector2(697.5f, -380f), new Vector2(95f, 43f));

    /// <summary>
    /// 技能UI滚动，第二个方块
    /// </summary>
    private Bounds param_SkillBlock2_UIMask_Bounds = new Bounds(new Vector2(840f, -380f), new Vector2(95f, 43f));

    /// <summary>
    /// 离开技能按钮
    /// </summary>
    private Bounds param_OutSkillBtn_UIMask_Bounds = new Bounds(new Vector2(0, 0), new Vector2(120f, 50f));

    /// <summary>
    /// 商城按钮
    /// </summary>
    private Bounds param_ShopBtn_UIMask_Bounds = new Bounds(new Vector2(700, -430f), new Vector2(100f, 100f));

    /// <summary>
    /// 免费魔宠UI透明区
    /// </summary>
    private Bounds param_ClickPP_UIMask_Bounds = new Bounds(new Vector2(790, -500f), new Vector2(100f, 140));

    /// <summary>
    /// 切换英雄按钮1
    /// </summary>
    private Bounds param_HeroCheck0_UIMask_Bounds = new Bounds(new Vector2(28, -230), new Vector2(100f, 120f));

    /// <summary>
    /// 切换英雄按钮
    /// </summary>
    private Bounds param_HeroCheck_UIMask_Bounds = new Bounds(new Vector2(28, -360), new Vector2(100f, 120f));

    /// <summary>
    /// 选中英雄
    /// </summary>
    private Bounds param_HeroSelectBtn_UIMask_Bounds = new Bounds(new Vector2(250, -410f), new Vector2(150f, 60f));

    #endregion

    #region 101~120参数

    /// <summary>
    /// AI的初始位置
    /// </summary>
    private Vector2 param_Play1_AIInit_Pos = new Vector2(13f, 3f);

    /// <summary>
    /// 221移动地点
    /// </summary>
    private Bounds param_Play1_PlayMoveTo_Bounds = new Bounds(new Vector2(-13.861f, 2.975f), new Vector2(5f, 1f));

    //310~320参数

    /// <summary>
    /// 攻击提示UI遮罩
    /// </summary>
    private Bounds param_Play1_AttackAI_UIMask_Bounds = new Bounds(new Vector2(990f, -140f), new Vector2(50f, 80f));

    /// <summary>
    /// 攻击提示区域
    /// </summary>
    private Bounds param_Play1_AttackAI_Click_Bounds = new Bounds(new Vector2(13.39f, 3.775f), new Vector2(2f, 3f));

    /// <summary>
    /// 60030 AI施放技能的等待时间
    /// </summary>
    private float param_Play1_AICast60030_WaitTime = 0.1f;

    /// <summary>
    /// 60030 AI施放技能的延迟时间
    /// </summary>
    private float param_Play1_AICast60030_LateTime = 1.1f;

    /// <summary>
    /// 60030 AI施放技能的持续时间
    /// </summary>
    private float param_Play1_AISkill60030_DestoryTime = 2.2f;

    /// <summary>
    /// 80010 技能UI遮罩
    /// </summary>
    private Bounds param_Play1_Skill80010_UIMask_Bounds = new Bounds(new Vector2(902f, -495), new Vector2(110f, 110f));

    /// <summary>
    /// 80023 AI受伤的等待时间
    /// </summary>
    private float param_Play1_Skill80023_WaitTime = 3f;

    /// <summary>
    /// 80023 AI受伤的持续时间
    /// </summary>
    private float param_Play1_Skill80023_DestoryTime = 4f;

    /// <summary>
    /// 一号能量球 生成位置
    /// </summary>
    private Vector2 param_Play1_EnergyBallCreate_Pos = Vector2.zero;

    /// <summary>
    /// 一号能量球攻击区域
    /// </summary>
    private Bounds param_Play1_Attack_EnergyBall_Bounds = new Bounds(new Vector2(548f, -300f), new Vector2(120f, 120f));

    /// <summary>
    /// 攻击提示区域
    /// </summary>
    private Bounds param_Play1_UIMask_EnergyBall_Bounds = new Bounds(Vector2.zero, Vector2.one * 5f);

    /// <summary>
    /// 一号能量球发射的停等待时间
    /// </summary>
    private float param_Play1_AttackEnergyBall_LateTime = 2f;

    #endregion

    #region 121~130参数

    /// <summary>
    /// 20101 AI出现的位置
    /// </summary>
    private Vector2 param_Play2_AIInit_Pos = new Vector2(10f, 1.2f);

    /// <summary>
    /// 80013 技能UI遮罩
    /// </summary>
    private Bounds param_Play2_SKill80013_MargeUI_Bounds = new Bounds(new Vector2(920, -405), new Vector2(80, 75));

    /// <summary>
    /// 20101 AI向前走的目标地
    /// </summary>
    private Vector2 param_Play2_AIMoveTo_Pos = new Vector2(11f, -2f);

    #endregion

    #region 131~140参数

    /// <summary>
    /// 40010 AI出現的位置
    /// </summary>
    private Vector2 param_Play3_AIInit_Pos = new Vector2(13f, -1.5f);

    /// <summary>
    /// 80013 AI施放攻击的等待时间
    /// </summary>
    private float param_Play3_AICast80013_WaitTime = 2f;

    /// <summary>
    /// 80013 施放的目标位置
    /// </summary>
    private Vector2 param_Play3_AICast80013_AttackTo_Pos = new Vector2(-13.39f, 0f);

    /// <summary>
    /// 80013 施放的延迟时间
    /// </summary>
    private float param_Play3_AICast80013_LateTime = 2f;

    /// <summary>
    /// 30012 技能目标位置
    /// </summary>
    public static readonly Bounds param_Play3_Skill30012_AttackTo_Bounds = new Bounds(new Vector2(0f, 1.5f), new Vector2(10f, 10f));
    
    /// <summary>
    /// 30012 技能延时爆炸的总时间
    /// </summary>
    private float param_Play3_Skill30012_LateTime = 4f;

    /// <summary>
    /// 20070 遮罩UI
    /// </summary>
    private Bounds param_Play3_SkillBig_UIMask_Bounds = new Bounds(new Vector2(270, -520f), new Vector2(100f, 100f));

    /// <summary>
    /// 20070 技能施放的延迟时间
    /// </summary>
    private float param_Play3_SkillBig_LateTime = 6f;

    #endregion

    #region 遮罩显示BUG检测

    /// <summary>
    /// 显示战斗场景锁定在设备标记足够的方块用来检查BUG， 调试开关
    /// </summary>
    public bool showCube = false;

    /// <summary>
    /// UI遮罩的方块列表
    /// </summary>
    List<GameObject> uiCubeList = new List<GameObject>();

    /// <summary>
    /// 范围的方块列表
    /// </summary>
    List<GameObject> rangeCubeList = new List<GameObject>();

    #endregion

    #endregion

    #region 私有数据成员与状态

    /// <summary>
    /// 引导编号实例
    /// </summary>
    public static NewGuiderController current = null;

    /// <summary>
    /// 开始引导
    /// </summary>
    bool startNewGuider = false;

    /// <summary>
    /// 当前引导编号
    /// </summary>
    int guiderNum = -1;

    /// <summary>
    /// 上次场景名
    /// </summary>
    string nowSceneName = "";

    /// <summary>
    /// 引导编号对应的回调
    /// </summary>
    Dictionary<int, MethodInfo> guiderCallDic = null;

    /// <summary>
    /// 是否允许下一步
    /// </summary>
    bool canCallNext = false;

    #endregion

    #region 静态数据

    /// <summary>
    /// 战斗场景名称
    /// </summary>
    const string fightScene = "fightScene3D 003";

    /// <summary>
    /// 主场景名称
    /// </summary>
    const string mainScene = "mainScene";

    /// <summary>
    /// 加载场景名称
    /// </summary>
    const string loadingScene = "loading";

    #endregion

    #region 生命周期

    /// <summary>
    /// 开始
    /// </summary>
    private void Start()
    {
        // Registers this instance as current and hooks scene loads before building the page table.
        // Every private instance method with no parameters is kept if its name starts with 'G',
        // contains "GuiderPage" and splits on '_' into a second part that parses as an int. For
        // example, GuiderPage_10401 is stored under stage 10401. Names whose second part is not a
        // number are skipped, and for a repeated number the first method found wins. Update is
        // then switched off until StartGuider turns it on.
        current = this;
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        nowSceneName = SceneManager.GetActiveScene().name;
        guiderCallDic = new Dictionary<int, MethodInfo>();
        var t = typeof(NewGuiderController);
        var bindFlag = BindingFlags.NonPublic | BindingFlags.Instance;
        var methods = t.GetMethods(bindFlag);
        foreach (var temp in methods)
        {
            if (!temp.Name.Contains("GuiderPage")) continue;
            if (temp.GetParameters().Length != 0) continue;
            if (temp.Name[0] != 'G') continue;
            var aStr = temp.Name.Split(new string[] { "_" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (aStr.Length < 2) continue;
            var guiderNum = -1;
            if (!int.TryParse(aStr[1], out guiderNum)) continue;
            if (guiderCallDic.ContainsKey(guiderNum)) continue;
            guiderCallDic.Add(guiderNum, temp);
        }

        // 更新循环关闭
        enabled = false;
    }

    /// <summary>
    /// 开始引导
    /// </summary>
    public void StartGuider()
    {
        // Runs only when the user data holds a "guide" key and the global tutorial switch is on. A
        // stored stage of zero or below falls back to startNewGuiderNum. Any stage of 1000000 or
        // more leaves the tutorial off, including the completion mark 100000 * 1000 that
        // UpdateGuiderID writes. Otherwise the guide overlay opens, the "1Tutorial" fight type is
        // added before the tutorial fights end (page 342 saves 350) and Update is enabled so stage
        // pages start running.
        if (IsLogin && GamePara.STARTNEWGUIDE)
        {
            guiderNum = ZUserData.instance.userInfo.GetVal<int>("guide", 0);
            // 如果数据库不存在 或 <= 0 从0开始新手引导
            if (guiderNum <= 0)
            {
                guiderNum = startNewGuiderNum;
            }

            if (guiderNum < 1000000)
            {
                ZUITool.instance.OpenNewGuide();
                startNewGuider = true;
                canCallNext = true;
                if (guiderNum < 350 && !GamePara.FIGHT_SINGLE_TYPES.Contains("1Tutorial")) GamePara.FIGHT_SINGLE_TYPES.Add("1Tutorial");
                enabled = true;
            }
        }
    }

    /// <summary>
    /// 新手引导执行返回
    /// </summary>
    private void Update()
    {
        // Calls the page registered for guiderNum once per frame, but only while canCallNext is
        // open. A page that must run once closes canCallNext at once and reopens it, together with
        // the next number, inside a completion callback. A page that returns before closing it is
        // simply called again next frame; this is how pages poll for a scene, widget or battle
        // state. A thrown exception is logged with the stage number, and the page runs again next
        // frame only if canCallNext was still open.
        MethodInfo pageCall = null;
        if (startNewGuider && IsLogin && canCallNext && guiderCallDic.TryGetValue(guiderNum, out pageCall) && pageCall != null)
        {
            try
            {
                pageCall.Invoke(this, null);
            }
            catch (System.Exception e)
            {
                Debug.LogError("新手引导:编号" + guiderNum + "的处理函数调用失败\r\n" + e);
            }
        }
    }

    #endregion

    #region 场景切换控制

    /// <summary>
    /// 是否已经登陆
    /// </summary>
    private bool IsLogin
    {
        get
        {
            // Logged in here means the user data and its info table both exist and the table
            // carries a "guide" entry. StartGuider, Update, UpdateGuiderID and several pages
            // depend on this check.
            if (ZUserData.instance == null) return false;
            if (ZUserData.instance.userInfo == null) return false;
            if (!ZUserData.instance.userInfo.ContainsKey("guide")) return false;
            return true;
        }
    }

    /// <summary>
    /// 是否是指定场景
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    bool IsScene(string sceneName)
    {
        // Compares with the name recorded at Start or by the last sceneLoaded event, not with a
        // live query of the active scene.
        return sceneName.Equals(nowSceneName);
    }

    /// <summary>
    /// 场景切换的时候重新启用新手引导
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="arg1"></param>
    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        // The scene name is stored first because every IsScene check made by the pages reads this
        // field.
        nowSceneName = scene.name;

        if (IsScene(mainScene))   // 进入主场景后根据条件调整新手引导
        {
            // 旧引导转新引导
            if (guiderNum > 10000 && guiderNum < 99998)
            {
                // Stage numbers between 10000 and 99998 are divided by 100; for example 23100
                // becomes 231. The range checks below then apply to the result, so 231 is pulled
                // back to 230. The closing stages 99998 and 99999 stay as they are.
                guiderNum /= 100;
            }

            // Re-entering the main scene in the middle of a chapter restarts that chapter. Stages
            // 1 to 199 go back to 0, 231 to 299 to 230, 331 to 341 to 330 and 401 to 409 to 400.
            // canCallNext is reopened so the restart page runs.
            if (guiderNum > 0 && guiderNum < 200)
            {
                guiderNum = 0;
                canCallNext = true;
            }

            // Stage 209, the shop exit prompt, moves straight on to 210 without changing
            // canCallNext.
            if (guiderNum == 209)
            {
                guiderNum = 210;
            }

            if (guiderNum > 230 && guiderNum < 300)
            {
                guiderNum = 230;
                canCallNext = true;
            }

            if (guiderNum > 330 && guiderNum < 342)
            {
                guiderNum = 330;
                canCallNext = true;
            }

            if (guiderNum > 400 && guiderNum < 410)
            {
                guiderNum = 400;
                canCallNext = true;
            }
            // 旧引导转新引导

            if (guiderNum >= 100000 && guiderNum < 1000000)
            {
                // Stages 100000 to 999999 count main-scene entries during the last client-side
                // part. Each entry adds one and saves it, then resets the in-memory number to
                // 100000 so that page runs again; for example 100000 saves 100001. A saved 100003
                // becomes 100004 on the next entry, which is past the limit, so the completion
                // mark 100000 * 1000 is saved instead. In that branch guiderNum itself stays at
                // 100004.
                guiderNum += 1;
                if (guiderNum > 100003)
                {
                    UpdateGuiderID(100000 * 1000);
                }
                else
                {
                    UpdateGuiderID(guiderNum);
                    guiderNum = 100000;
                }
            }

            if(enabled)
            {
                // While the tutorial is running, every return to the main scene restores the
                // recovery rates, energy ball and crossbow spawning and the time-stop flag that
                // battle stages change. It then calls HideSkillUI with no ids.
                GamePara.DEFAULT_MAGE_RECOVER_SPEED_RATE = 1f;
                GamePara.DEFAULT_POWER_RECOVER_SPEED_RATE = 1f;
                GamePara.DEFAULT_ARGER_RECOVER_SPEED_RATE = 1f;
                GamePara.AUTO_CREATOR_ENERGYBALL = true;
                GamePara.CREATE_CROSSBOW = true;
                GamePara.NEWGUIDE_STOPTIME = false;
                HideSkillUI();
            }
        }

        // 清理 遮罩方块
        rangeCubeList.Clear();
        // The debug cube lists are only emptied here; this method does not destroy the objects in
        // them.
        uiCubeList.Clear();
    }

    #endregion

    #region 各种必须数据初始化状态检查方法

    /// <summary>
    /// 是否游戏准备游戏战斗
    /// </summary>
    bool IsGameReady
    {
        get
        {
            // Battle pages wait on this before freezing time or opening prompts: FightController
            // must exist and report showEntra.
            if (FightController.current == null) return false;
            if (!FightController.current.showEntra) return false;
            return true;
        }
    }

    /// <summary>
    /// 我方角色是否可以继续普攻(用第三个参数 而不是技能施法状态)
    /// </summary>
    bool CanNextNormalAttack { get { return !FightController.current.roleController.attackLock2; } }

    /// <summary>
    /// 是否处于某个页面下
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    bool IsCurrentUI<T>() where T : ZWidget<T>
    {
        // Returns false while no widget is current. Otherwise it reads the active flag of the
        // singleton widget of type T, so ZWidget<T>.instance must be set.
        if (ZWidgetBase.current == null) return false;
        return ZWidget<T>.instance.gameObject.activeSelf;
    }

    /// <summary>
    /// 魔法条是否可以施放
    /// </summary>
    bool CanMage { get { return FightController.current.roleController.roleMage.magePoint >= FightController.current.roleController.roleMage.myNeedPoint; } }

    /// <summary>
    /// 怒气条是否满了
    /// </summary>
    bool CanAnger { get { return FightController.current.roleController.anger >= GamePara.needAnger; } }

    #endregion

    #region 引导编号保存

    /// <summary>
    /// 更新数据库中的引导编号
    /// </summary>
    /// <param name="thisNum">null 时使用当前引导编号</param>
    void UpdateGuiderID(int? thisNum = null)
    {
        // Does nothing when not logged in or when updateGuiderNum is off in the Inspector.
        // Otherwise the number, or guiderNum when none is passed, is written into the local user
        // info and then sent to the server with the "SetGuide" call. Saving the completion mark
        // 100000 * 1000 or higher also drops the "1Tutorial" fight type.
        if (!IsLogin || !updateGuiderNum) return;
        int saveNum = thisNum.HasValue ? thisNum.Value : guiderNum;
        ZUserData.instance.userInfo["guide"] = saveNum;
        CzfSingleton<KServer>.current.manager.Call("SetGuide", new object[] { saveNum });
        // 引导全部完成
        if (saveNum >= 100000 * 1000)
        {
            GamePara.FIGHT_SINGLE_TYPES.Remove("1Tutorial");
        }
    }

    #endregion

    #region 调试方法

    /// <summary>
    /// 重置新手引导状态
    /// </summary>
    [ContextMenu("Reset")]
    public void ResetNewGuider()
    {
        // Saving -1 makes the next StartGuider fall back to startNewGuiderNum, because stored
        // values of zero or below are replaced there.
        UpdateGuiderID(-1);
    }

    /// <summary>
    /// Saves the completion mark, which StartGuider treats as finished because it is not below
    /// 1000000.
    /// </summary>
    [ContextMenu("Over")]
    public void OverNewGuider()
    {
        UpdateGuiderID(100000 * 1000);
    }

    #endregion

    #region 页面方法

    #region 全局编号 101~120

    /// <summary>
    /// 全局状态 在村庄的时候马上进入第二步
    /// </summary>
    void GuiderPage_0()
    {
        // 必须是主场景
        if (!IsLogin) return;
        // Polled until the player is logged in and on the main scene. Then the mask opens with an
        // empty area and UI task 0 runs, moving to stage 1 when it finishes.
        if (!IsScene(mainScene)) return;

        // 阻止下一步执行
        canCallNext = false;

        RestartUIMask(default(Bounds));
        // 执行处理
        DoUITask(0, ()=> 
        {
            guiderNum = 1;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 开始引导——点击出征
    /// </summary>
    void GuiderPage_1()
    {
        // 阻止下一步执行
        canCallNext = false;

        // Stage 2 is allowed only from UI task 1's own completion callback.
        DoUITask(1, () =>
        {
            guiderNum = 2;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 全局件测号 载入专机场景
    /// </summary>
    void GuiderPage_2()
    {
        // 阻止下一步执行
        canCallNext = false;

        // After UI task 2, the mask exposes the start button and a one-shot hook is placed on
        // LoadingConfig. The hook rewrites the level, role id and skill list in the "formations"
        // entry keyed -1, and the role id in the "users" entry keyed -1. It then clears itself so
        // later loads are untouched. Mage recovery, automatic energy balls and crossbows are
        // switched off for the first battle, and stage 98 then waits for the loading scene.
        DoUITask(2, () =>
        {
            // 更新战斗伙伴为司命天使
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_StartPlay_UIMask_Bounds, 0));
            LoadingConfig.NewGuideResetHT = (ht) =>
            {
                var users = ht.GetVal<Hashtable>("users");
                var formations = ht.GetVal<Hashtable>("formations");
                var mf1 = formations.GetVal<Hashtable>(-1);
                mf1["rolelv"] = 1;
                mf1["roleid"] = 100006;
                mf1["skills"] = "60012,60023,60030,60040";
                var mu1 = users.GetVal<Hashtable>(-1);
                mu1["roleid"] = 100006;
                LoadingConfig.NewGuideResetHT = null;
            };
            // 关闭裂变恢复
            GamePara.DEFAULT_MAGE_RECOVER_SPEED_RATE = 0f;
            // 关闭自动创建裂变
            GamePara.AUTO_CREATOR_ENERGYBALL = false;
            // 关闭路上的弩
            GamePara.CREATE_CROSSBOW = false;

            // 开始载入
            guiderNum = 98;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 开始进入加载场景
    /// </summary>
    void GuiderPage_98()
    {
        // 必须是加载场景
        if (!IsScene(loadingScene)) return;

        // 加载场景
        StopUIMask();
        // Page 98 is polled until the loading scene is active; the mask stays closed during
        // loading.
        guiderNum = 99;
        canCallNext = true;
    }

    /// <summary>
    /// 开始进入战斗场景
    /// </summary>
    void GuiderPage_99()
    {
        // 必须是战斗场景
        if (!IsScene(fightScene)) return;
        // AI 未初始化
        if (!InitAI(param_Play1_AIInit_Pos, 1000, null, false, new int[] { 60012 }))
        {
            return;
        }
        // Page 99 keeps canCallNext open and returns each frame until the fight scene is active
        // and InitAI finds an AI with a RoleAI component. That call places the AI at
        // param_Play1_AIInit_Pos with hp 1000, passes null for mana and autoControl, and gives
        // 60012 as its usable skill id. Skill 60012 is then hidden, and stage 100 runs on the next
        // frame.
        HideSkill(60012);
        guiderNum = 100;
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    void GuiderPage_100()
    {
        // 必须是战斗场景
        if (!IsScene(fightScene)) return;

        // These stops and HideSkillUI run on every frame until IsGameReady, because the page
        // returns before closing canCallNext. This keeps the player's controls and those skill
        // buttons off while the battle scene is still starting.
        StopAttack();
        StopSkill();
        StopMove();
        StopMage();
        HideSkillUI(60012, 80031, 80030, 80003, 80011, 80021);

        // 必须进入主界面
        if (!IsGameReady)
            return;

        // 阻止下一步执行
        canCallNext = false;

        // 关闭时间流逝
        StopCZFTime();
        // 关闭能量恢复
        GamePara.DEFAULT_POWER_RECOVER_SPEED_RATE = 0f;
        // 关闭怒气恢复
        GamePara.DEFAULT_ARGER_RECOVER_SPEED_RATE = 0f;
        // Energy is set to 10 only after battle time and the energy and anger recovery are frozen,
        // so the value holds while the prompt shows.
        SetRoleValue(null, 10, null, null);

        // 全屏阻挡
        RestartUIMask(param_ALL_UIMask_Bounds);

        DoUITask(100, () =>
        {
            guiderNum = 101;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 好友引导
    /// </summary>
    void GuiderPage_101()
    {
        // 阻止下一步执行
        canCallNext = false;

        #region 执行处理

        // 开启时间流逝
        RestartCZFTime();
        // Battle time runs again for the movement lesson with NEWGUIDE_STOPTIME raised; the move
        // task's callback lowers it again.
        GamePara.NEWGUIDE_STOPTIME = true;

        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_Rocking_UIMask_Bounds, 1));
        // Both role handlers are cleared first so that a handler left from an earlier call cannot
        // fire. The first jump, or any move with a nonzero value, runs Event. Event clears both
        // handlers before loading UI task 101 without a callback, so that task loads at most once
        // per call of this page.
        FightController.OnMyRoleJump = null;
        FightController.OnMyRoleMove = null;
        // 执行跳跃后解除遮罩
        CzfEvent Event = () =>
        {
            FightController.OnMyRoleJump = null;
            FightController.OnMyRoleMove = null;
            DoUITask(101, null);
        };
        // 战斗角色单个跳跃后执行
        FightController.OnMyRoleJump = () =>
        {
            Event();
        };
        FightController.OnMyRoleMove = (m) =>
        {
            if (m != 0)
            {
                Event();
            }
        };

        // 移动一号角色到指定位置
        RestartMoveTask(param_Play1_PlayMoveTo_Bounds, () =>
        {
            // Reaching param_Play1_PlayMoveTo_Bounds, a world-space area, is what advances the
            // stage: the guide mark hides and stage 102 follows.
            CzfSingleton<NewGuider>.current.HiddenMark();
            guiderNum = 102;
            canCallNext = true;
            GamePara.NEWGUIDE_STOPTIME = false;
        });

        #endregion
    }

    /// <summary>
    /// 普通攻击提示
    /// </summary>
    void GuiderPage_102()
    {
        // 阻止下一步执行
        canCallNext = false;
        // 关闭时间流逝
        StopCZFTime();

        #region 执行处理
        // Battle time is already frozen; the full block keeps the player from acting while UI task
        // 102 explains the normal attack.
        RestartUIMask(param_ALL_UIMask_Bounds);

        // 执行完毕后移动到下一阶段
        DoUITask(102, () =>
        {
            guiderNum = 103;
            canCallNext = true;
        });
        #endregion
    }

    /// <summary>
    /// 第一步普通攻击
    /// </summary>
    void GuiderPage_103()
    {
        // 阻止下一步执行
        canCallNext = false;

        // Places the mask over the enemy role from teamR. Its world position is converted to guide
        // coordinates using the converted mask size, and y is then increased by half the mask
        // height. The attack task accepts clicks only in param_Play1_AttackAI_Click_Bounds, a
        // world-space area. When the task ends, time resumes, attacks stop, the mask closes and
        // stage 104 follows.
        Vector3 pos = FightController.current.teamR.GetRole().transform.position;
        Vector2 size = NewGuiderControllerTools.TransNGBounds(param_Play1_AttackAI_UIMask_Bounds, 0).size;
        Vector2 uiPos = NewGuiderControllerTools.FWPosToGPos(pos, size);
        // UI位置适配
        uiPos.y += size.y/2;
        RestartUIMask(new Bounds(uiPos, size));
        RestartAttackTask(param_Play1_AttackAI_Click_Bounds, () =>
        {
            // 战斗场景时间恢复 停止攻击
            RestartCZFTime();
            StopAttack();
            // 遮罩关闭
            StopUIMask();
            guiderNum = 104;
            canCallNext = true;
        });
    }

    /// <summary>
    /// AI提示攻击
    /// </summary>
    void GuiderPage_104()
    {
        // 必须第三个参数检测能否下一步
        if (!CanNextNormalAttack) return;
        // 阻止下一步执行
        canCallNext = false;
        // 关闭时间流逝
        StopCZFTime();

        // Page 104 is polled until the player's attackLock2 flag clears, so the earlier attack has
        // finished before time freezes again for UI task 104.
        RestartUIMask(param_ALL_UIMask_Bounds);

        DoUITask(104, () =>
        {
            guiderNum = 10401;
            canCallNext = true;
        });
    }

    void GuiderPage_10401()
    {
        // 阻止下一步执行
        canCallNext = false;

        // Uses the same mask placement as stage 103. Unlike 103, this page moves to 10402 at once
        // and leaves the advance to the arrow counter below.
        Vector3 pos = FightController.current.teamR.GetRole().transform.position;
        Vector2 size = NewGuiderControllerTools.TransNGBounds(param_Play1_AttackAI_UIMask_Bounds, 0).size;
        Vector2 uiPos = NewGuiderControllerTools.FWPosToGPos(pos, size);
        // UI位置适配
        uiPos.y += size.y / 2;
        RestartUIMask(new Bounds(uiPos, size));

        // shotCount is captured by the handler and counts the arrows the player fires. On the
        // fourth arrow (count above 3), the screen is blocked, time resumes and attacks stop. UI
        // task 10401 then runs toward stage 105, and the handler removes itself.
        int shotCount = 0;
        
        CzfEvent<SkillArrow> shotSkillArrow = null;
        shotSkillArrow = (skillArrow) =>
        {
            shotCount++;
            if (shotCount > 3)
            {
                RestartUIMask(param_ALL_UIMask_Bounds);
                RestartCZFTime();
                StopAttack();
                DoUITask(10401, () =>
                {
                    guiderNum = 105;
                    canCallNext = true;
                });
                // 退订
                FightController.current.roleController.OnAttackArrow -= shotSkillArrow;
            }
        };

        // Each time the attack task ends, the handler is removed before being added, so it stays
        // attached once however often the task completes. The trailing false is forwarded to
        // FightController as its reset flag.
        RestartAttackTask(param_Play1_AttackAI_Click_Bounds, () =>
        {
            FightController.current.roleController.OnAttackArrow -= shotSkillArrow;
            FightController.current.roleController.OnAttackArrow += shotSkillArrow;
        }, false);

        guiderNum = 10402;
        canCallNext = true;
    }

    void GuiderPage_10402()
    {
        // Polled every frame while the arrow counter from 10401 runs. Battle time flows only while
        // auto-attack is active and is frozen otherwise. Stage 105 is set by that counter, not
        // here.
        if (FightController.current.startAutoAttack)
        {
            RestartCZFTime();
        }
        else
        {
            StopCZFTime();
        }
    }

    /// <summary>
    /// AI释放技能 检测的是法师AI的延迟时间
    /// </summary>
    void GuiderPage_105()
    {
        // 阻止下一步执行
        canCallNext = false;

        // 等待 AI施放技能
        MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(param_Play1_AICast60030_WaitTime, () =>
        {
            // After param_Play1_AICast60030_WaitTime of fight time, the AI casts 60030 at the
            // player's position with param_Play1_AICast60030_LateTime as its delay. A true result
            // goes to stage 107; there is no page 106. A false result, which also covers a missing
            // AI or RoleAI, leaves canCallNext closed, so no later page runs.
            var role = FightController.current.roleController;
            AICastSkill(60030, role.transform.position, param_Play1_AICast60030_LateTime, (result) =>
            {
                if (result)
                {
                    guiderNum = 107;
                    canCallNext = true;
                }
                else
                {
                    canCallNext = false;
                }
            });
        }), null);
    }

    /// <summary>
    /// AI施放技能手动暂停：已经施放成功后提示需要翻转按钮获得BUFF
    /// </summary>
    void GuiderPage_107()
    {
        // 阻止下一步执行
        canCallNext = false;

        // Battle time is frozen for UI task 107 and resumed in the same callback that opens stage
        // 108.
        StopCZFTime();

        DoUITask(107, () =>
        {
            guiderNum = 108;
            canCallNext = true;
            RestartCZFTime();
        });
    }

    /// <summary>
    /// AI施放技能手动消失提示
    /// </summary>
    void GuiderPage_108()
    {
        // 阻止下一步执行
        canCallNext = false;

        // Waits param_Play1_AISkill60030_DestoryTime of fixed-update time before stage 109.
        MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(param_Play1_AISkill60030_DestoryTime, () =>
        {
            guiderNum = 109;
            canCallNext = true;
        }), null);
    }

    /// <summary>
    /// 技能提示
    /// </summary>
    void GuiderPage_109()
    {
        // 阻止下一步执行
        canCallNext = false;

        StopCZFTime();

        DoUITask(109, () =>
        {
            // The skill button mask is converted with the argument 2 and shown only after UI task
            // 109 ends.
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_Play1_Skill80010_UIMask_Bounds, 2));
            guiderNum = 110;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 施放80010
    /// </summary>
    void GuiderPage_110()
    {
        // 阻止下一步执行
        canCallNext = false;

        // With no click range or skill id and auto set to true, the skill task ends when the
        // player casts. Its callback stops skills, resumes time and closes the mask. It then waits
        // param_Play1_Skill80023_WaitTime of fixed-update time and freezes time again before stage
        // 111.
        RestartSkillTask(null, null, true, () =>
        {
            StopSkill();
            RestartCZFTime();
            StopUIMask();

            // 等待结束
            StopUIMask();

            MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(param_Play1_Skill80023_WaitTime, () =>
            {
                StopCZFTime();
                guiderNum = 111;
                canCallNext = true;
            }), null);
        });
    }

    /// <summary>
    /// 技能提示
    /// </summary>
    void GuiderPage_111()
    {
        // 阻止下一步执行
        canCallNext = false;
        DoUITask(111, () =>
        {
            guiderNum = 112;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 施放至AI身上
    /// </summary>
    void GuiderPage_112()
    {
        // 阻止下一步执行
        canCallNext = false;
        // The lambda returns a position, so the CzfFun<Vector2?> overload is chosen and the centre
        // of param_Play1_Skill80023_AttackTo_Bounds goes back to FightController through it.
        // Before returning, dragging stops, the mask closes, skills stop and time resumes. A wait
        // of param_Play1_Skill80023_DestoryTime then leads to stage 113.
        RestartSkillTask(param_Play1_Skill80023_AttackTo_Bounds, 80023, false, () =>
        {
            CzfSingleton<NewGuider>.current.StopDrag();
            StopUIMask();
            StopSkill();
            RestartCZFTime();
            MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(param_Play1_Skill80023_DestoryTime, () =>
            {
                guiderNum = 113;
                canCallNext = true;
            }), null);
            return param_Play1_Skill80023_AttackTo_Bounds.center;
        });
    }

    /// <summary>
    /// 创建能量球并停止游戏
    /// </summary>
    void GuiderPage_113()
    {
        // 阻止下一步执行
        canCallNext = false;

        // Two paths start here. The energy ball's destroy callback closes the mask, stops attacks,
        // sets energy to 40, lowers NEWGUIDE_STOPTIME and jumps to stage 115. Meanwhile UI task
        // 113 moves to stage 114, which only shows the attack prompt. The ball is created with 2.6
        // as its no-attack time, 999 as its destroy time, no movement and an energy value of 40.
        CreateEnergyBall(param_Play1_EnergyBallCreate_Pos, 2.6f, 999, 0, 40, () =>
        {
            StopUIMask();
            StopAttack();
            SetRoleValue(null, 40, null, null);
            guiderNum = 115;
            canCallNext = true;
            GamePara.NEWGUIDE_STOPTIME = false;
        });

        // 停止游戏动作
        StopCZFTime();
        GamePara.NEWGUIDE_STOPTIME = true;

        // 处理提示
        DoUITask(113, () => 
        {
            guiderNum = 114;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 用第一个能够量球
    /// </summary>
    void GuiderPage_114()
    {
        // 阻止下一步执行
        canCallNext = false;

        // 恢复时间
        RestartCZFTime();
        // UI适配
        Vector2 size = NewGuiderControllerTools.TransNGBounds(param_Play1_Attack_EnergyBall_Bounds, 0).size;
        // The mask is placed over the ball's spawn point converted to guide coordinates. The
        // attack task accepts clicks in param_Play1_UIMask_EnergyBall_Bounds and returns its
        // centre as the target. This page never changes guiderNum itself; stage 115 comes only
        // from the ball's destroy callback set up in 113.
        Vector2 AIPos = NewGuiderControllerTools.FWPosToGPos(param_Play1_EnergyBallCreate_Pos, size);
        RestartUIMask(new Bounds(AIPos, size));
        // 进行攻击
        RestartAttackTask(param_Play1_UIMask_EnergyBall_Bounds, () => { return param_Play1_UIMask_EnergyBall_Bounds.center; }, false);
    }

    /// <summary>
    /// 删除能量球的提示
    /// </summary>
    void GuiderPage_115()
    {
        // 阻止下一步执行
        canCallNext = false;

        RestartCZFTime();

        // Fills the player's mage points to myNeedPoint. After
        // param_Play1_AttackEnergyBall_LateTime of fixed-update time and UI task 115, the AI
        // returns to automatic control with a two-element canUseAction array whose entries are
        // false.
        SetRoleValue(null, null, true);

        // 等待删除能量球
        RestartUIMask(param_ALL_UIMask_Bounds);
        MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(param_Play1_AttackEnergyBall_LateTime, () =>
        {
            // 处理提示
            DoUITask(115, () =>
            {
                InitAI(null, null, null, true, null, new bool[2]);

                guiderNum = 118;
                canCallNext = true;
            });
        }), null);
    }

    /// <summary>
    /// 结束
    /// </summary>
    void GuiderPage_118()
    {
        // Ends the first battle. Mage and power recovery, energy ball and crossbow spawning and
        // the time-stop flag go back to normal. Each task is restarted with null arguments, and
        // the casts pick the CzfFun<Vector2?> overloads. Stage 200 is then saved, so a player who
        // leaves now resumes at the shop lessons.
        canCallNext = false;
        // 关闭所有设置
        GamePara.DEFAULT_MAGE_RECOVER_SPEED_RATE = 1f;
        GamePara.DEFAULT_POWER_RECOVER_SPEED_RATE = 1f;
        GamePara.AUTO_CREATOR_ENERGYBALL = true;
        GamePara.CREATE_CROSSBOW = true;
        GamePara.NEWGUIDE_STOPTIME = false;
        RestartAttackTask(null, (CzfFun<Vector2?>)null);
        RestartMoveTask(null, null);
        RestartSkillTask(null, null, null, (CzfFun<Vector2?>)null);
        RestartCZFTime();
        StopUIMask();
        
        // 进入过渡
        guiderNum = 200;
        canCallNext = true;
        UpdateGuiderID();
    }

    #endregion

    #region 全局编号 200~230

    /// <summary>
    /// Unlike most pages this one never closes canCallNext. Once the main scene is active, Update
    /// calls DoUITask(200, …) on every frame until its callback sets stage 201.
    /// </summary>
    void GuiderPage_200()
    {
        // 必须是主场景 且非等待状态
        if (!IsScene(mainScene)) return;

        DoUITask(200, () =>
        {
            guiderNum = 201;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 点击进入商城
    /// </summary>
    void GuiderPage_201()
    {
        // 阻止下一步执行
        canCallNext = false;

        // Opens an empty mask area for UI task 201, and only afterwards exposes the search entry
        // button for stage 202.
        RestartUIMask(default(Bounds));

        #region 执行处理

        DoUITask(201, () =>
        {
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_InSearchBtn_UIMask_Bounds, 0));
            guiderNum = 202;
            canCallNext = true;
        });
        #endregion
    }

    /// <summary>
    /// 点击进入商城2
    /// </summary>
    void GuiderPage_202()
    {
        // 必须是指定页面
        if (!IsCurrentUI<ShopWidget>()) return;

        // 阻止下一步执行
        canCallNext = false;

        // Polled until the shop widget is active. The screen is then blocked while UI task 202
        // runs, after which the shop button becomes the open area.
        RestartUIMask(param_ALL_UIMask_Bounds);

        #region 执行处理
        DoUITask(202, () =>
        {
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_ShopBtn_UIMask_Bounds, 0));
            guiderNum = 203;
            canCallNext = true;
        });
        #endregion
    }

    /// <summary>
    /// 点击免费搜索
    /// </summary>
    void GuiderPage_203()
    {
        // 阻止下一步执行
        canCallNext = false;

        // Waits for the shop widget's OnBeginClickShop2Btn event. The handler saves stage 210
        // straight away, so a player who quits after this point resumes at the hero lessons. It
        // then removes itself, closes the mask and moves to 204.
        CzfEvent ClickCallback = null;
        ClickCallback = () =>
        {
            UpdateGuiderID(210);
            ZWidget<ShopWidget>.instance.OnBeginClickShop2Btn -= ClickCallback;
            StopUIMask();
            guiderNum = 204;
            canCallNext = true;
        };
        ZWidget<ShopWidget>.instance.OnBeginClickShop2Btn += ClickCallback; 
    }

    /// <summary>
    /// 刷新完成
    /// </summary>
    void GuiderPage_204()
    {
        // 阻止下一步执行
        canCallNext = false;

        // 不能继续 因为会触发
        CzfEvent ShoppingCallback = null;
        // The same self-removing pattern waits for OnEndShoping2 and blocks the screen before
        // stage 205.
        ShoppingCallback = () =>
        {
            RestartUIMask(param_ALL_UIMask_Bounds);
            ZWidget<ShopWidget>.instance.OnEndShoping2 -= ShoppingCallback;
            guiderNum = 205;
            canCallNext = true;
        };
        ZWidget<ShopWidget>.instance.OnEndShoping2 += ShoppingCallback;
    }

    void GuiderPage_205()
    {
        // 阻止下一步执行
        canCallNext = false;
        // UI task 205 closes the mask and leads to 209; stages 206 to 208 have no pages.
        DoUITask(205, () =>
        {
            StopUIMask();
            guiderNum = 209;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 退出商城
    /// </summary>
    void GuiderPage_209()
    {
        // 显示了弹窗
        if (ZWidget<ShopWidget>.instance.boughtDialog.gameObject.activeSelf) return;

        // 阻止下一步执行
        canCallNext = false;

        // Polled while the purchase dialog is open; after that, the exit button area opens for UI
        // task 209.
        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_OutSearchBtn_UIMask_Bounds, 0));

        #region 执行处理
        DoUITask(209, () => 
        {
            guiderNum = 210;
            canCallNext = true;
        });

        #endregion
    }

    /// <summary>
    /// 进入英雄界面
    /// </summary>
    void GuiderPage_210()
    {
        // 必须是主场景
        if (!IsScene(mainScene)) return;

        // 必须是主页面
        if (!IsCurrentUI<MainWidge>()) return;


        // 阻止下一步执行
        canCallNext = false;

        // Polled until the main scene and the main widget are both active; the mask then exposes
        // the hero entry button.
        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_InSkillBtn_UIMask_Bounds, 0));

        #region 执行处理
        DoUITask(210, () =>
        {
            guiderNum = 211;
            canCallNext = true;
        });
        #endregion
    }

    /// <summary>
    /// 进入英雄界面
    /// </summary>
    void GuiderPage_211()
    {
        // 必须是英雄界面
        if (!IsCurrentUI<HeroWidget>()) return;
        // 阻止下一步执行
        canCallNext = false;

        // Polled until the hero widget is active; the mask then closes and stage 212 runs on the
        // next frame.
        StopUIMask();

        guiderNum = 212;
        canCallNext = true;
    }

    /// <summary>
    /// 等待解锁技能，跳转到打开SKILL,并点击,学习技能2
    /// </summary>
    void GuiderPage_212()
    {
        canCallNext = false;

        #region 开始执行解锁
        // The second skill block is exposed first. After UI task 212, DoUICheckSkillBlockClick
        // waits until 80013 is the selected block and in use, or until Space is pressed. The mask
        // is then closed and reopened as a full block before stage 21201.
        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_SkillBlock2_UIMask_Bounds, 0));
        // 等待点击技能才执行下一步
        DoUITask(212, () =>
        {
            // 一直等待MARGEBTN 包含技能2才执行下一步
            DoUICheckSkillBlockClick(80013, () =>
            {
                Debug.Log("解锁并选中了圣光之墙 ");
                // 点击后开启学习按钮
                StopUIMask();
                // 立即阻止
                RestartUIMask(param_ALL_UIMask_Bounds);
                guiderNum = 21201;
                canCallNext = true;
            });
        });
        #endregion
    }

    /// <summary>
    /// 等待技能描述打开，然后判断是否按钮
    /// </summary>
    void GuiderPage_21201()
    {
        canCallNext = false;

        #region 等待技能描述界面的打开，然后关闭UI 
        // The dialog watcher is registered before UI task 21201 starts. It can therefore advance
        // to 21202 whenever the 80010 dialog opens, even before the task's callback moves the mask
        // onto the dialog.
        ZWidget<HeroWidget>.instance.WaitSkillDialogOpen(80010, () =>
        {
            StopUIMask();
            // 全屏阻挡
            RestartUIMask(param_ALL_UIMask_Bounds);
            guiderNum = 21202;
            canCallNext = true;
        });

        DoUITask(21201, () =>
        {
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_SkillDialog0Click_UIMask_Bounds, 0));
        });
        #endregion
    }

    /// <summary>
    /// 等待学习SKILL技能2
    /// </summary>
    void GuiderPage_21202()
    {
        canCallNext = false;

        // Waits one second of frame time, then exposes the level-up button and polls every frame
        // until the user's 80010 entry reports a "skilllv" of 2 or more. coro is still null during
        // the first poll, which runs inside StartCoroutine before the assignment, so only later
        // frames can stop the loop. On success the dialog closes and UI task 21202 leads to 213.
        StartCoroutine(IWaitTime(1, () => 
        {
            #region 重现开始执行 等待学习learn
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_SkillLvUPClick_UIMask_Bounds, 0));

            Coroutine coro = null;
            coro = StartCoroutine(IDoWork(() =>
            {
                var skills = ZUserData.instance.GetUserMargeInfo(80010);
                int lv = skills.GetVal<int>("skilllv", 0);
                if (lv >= 2 && coro != null)
                {
                    StopCoroutine(coro);
                    // 去掉当前遮罩
                    RestartUIMask(param_ALL_UIMask_Bounds);
                    ZWidget<HeroWidget>.instance.skillInfoDialog.Close();
                    DoUITask(21202, () =>
                    {
                        guiderNum = 213;
                        canCallNext = true;
                    });
                }
            }));
            #endregion
        }));
    }

    /// <summary>
    /// 提示退出技能界面
    /// </summary>
    void GuiderPage_213()
    {
        // 阻止下一步执行
        canCallNext = false;

        DoUITask(213, () =>
        {
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_OutSkillBtn_UIMask_Bounds, 0));
            guiderNum = 214;
            canCallNext = true;
        });
    }

    /// <summary>
    /// Polled until the main widget shows again; stage 230 is then both set and saved.
    /// </summary>
    void GuiderPage_214()
    {
        // 必须是主页面
        if (!IsCurrentUI<MainWidge>()) return;
        // 阻止下一步执行
        canCallNext = false;

        guiderNum = 230;
        canCallNext = true;
        UpdateGuiderID();
    }

    #endregion

    #region 全局编号 230~300

    /// <summary>
    /// 主场景战斗
    /// </summary>
    void GuiderPage_230()
    {
        // 必须是主场景 且非等待状态
        if (!IsScene(mainScene)) return;

        // 必须是主页面
        if (!IsCurrentUI<MainWidge>()) return;

        // 阻止下一步执行
        canCallNext = false;

        // Follows the same structure as stage 2. Here the one-shot load hook rewrites both the
        // entry keyed -1 and the entry keyed by the player's own user id, in both "formations" and
        // "users".
        StopUIMask();

        #region 执行处理
        RestartUIMask(param_ALL_UIMask_Bounds);
        DoUITask(230, () =>
        {
            // 更新战斗伙伴为司命天使
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_StartPlay_UIMask_Bounds, 0));
            LoadingConfig.NewGuideResetHT = (ht) =>
            {
                var users = ht.GetVal<Hashtable>("users");     // 默认AI US1001
                var formations = ht.GetVal<Hashtable>("formations");   // 默认我方 天使 -1:{"roleid":100005}
                var aiF = formations.GetVal<Hashtable>(-1);
                aiF["rolelv"] = 1;
                aiF["roleid"] = 100005;
                aiF["skills"] = "60012,20010,40010,20050";
                var aiU = users.GetVal<Hashtable>(-1);
                aiU["roleid"] = 100005;
                var meF = formations.GetVal<Hashtable>(ZUserData.instance.userId);
                meF["rolelv"] = 1;
                meF["roleid"] = 100008;
                meF["skills"] = "60012,80013,80021,80031";
                var meU = users.GetVal<Hashtable>(ZUserData.instance.userId);
                meU["roleid"] = 100008;
                LoadingConfig.NewGuideResetHT = null;
            };

            // 开始载入
            guiderNum = 231;
            canCallNext = true;
        });
        #endregion
    }

    void GuiderPage_231()
    {
        // 必须是加载场景
        if (!IsScene(loadingScene)) return;

        // 加载场景
        StopUIMask();
        guiderNum = 232;
        canCallNext = true;
    }

    void GuiderPage_232()
    {
        // 必须是战斗场景
        if (!IsScene(fightScene)) return;
        // Polled until the AI exists. It is placed at param_Play2_AIInit_Pos with hp 1000 and
        // 40010 as its usable skill.
        if (InitAI(param_Play2_AIInit_Pos, 1000, null, false, new int[] { 40010 }))
        {
            guiderNum = 233;
        }
    }

    void GuiderPage_233()
    {
        // 必须是战斗场景
        if (!IsScene(fightScene)) return;
        // HideSkillUI runs every frame until the battle is ready. After UI task 233, all tasks are
        // released and time resumes. Mage recovery is then set to 1000 where normal is 1, so stage
        // 234 soon finds a full mage bar.
        HideSkillUI(60012, 80031, 80030, 80003);
        // 游戏准备完毕
        if (!IsGameReady) return;
        // 阻止下一步执行
        canCallNext = false;
        StopAttack();
        StopSkill();
        StopMove();

        // 关闭时间流逝
        StopCZFTime();
        // 关闭伙伴的怒气生长
        GamePara.DEFAULT_ARGER_RECOVER_SPEED_RATE = 0f;

        RestartUIMask(default(Bounds));

        DoUITask(233, () => 
        {
            guiderNum = 234;
            canCallNext = true;

            RestartAttackTask(null, (CzfFun<Vector2?>)null);
            RestartSkillTask(null, null, null, (CzfFun<Vector2?>)null);
            RestartMoveTask(null, null);
            RestartCZFTime();
            StopUIMask();

            // 加速裂变恢复
            GamePara.DEFAULT_MAGE_RECOVER_SPEED_RATE = 1000f;
        });
    }

    void GuiderPage_234()
    {
        // Polled until the mage bar can cast. Attacks and skills then stop, energy is set to 40,
        // mage points are filled and time freezes.
        if (!CanMage) return;

        // 阻止下一步执行
        canCallNext = false;
        StopAttack();
        StopSkill();

        // 设置伙伴的蓝值
        SetRoleValue(null, 40, true);

        // 停止时间
        StopCZFTime();

        // 查找眼下技能的目标位置
        Bounds param_Tips_UI = param_Play2_SKill80013_MargeUI_Bounds;
        // The mask is centred on the SkillIcon of the 80013 merge button when one is found;
        // otherwise the converted fallback bounds are used. The icon's world position becomes a
        // local point in the guide's RectTransform, then is shifted by half the mask size and half
        // the guide rect size. Example: a 1920×1080 guide rect, an icon at local (300, −200) and
        // an 80×75 mask give x = 300 − 40 + 960 = 1220 and y = −200 + 37.5 − 540 = −702.5.
        Bounds tipsBounds = NewGuiderControllerTools.TransNGBounds(param_Tips_UI, 2);
        Vector2 uiPos = tipsBounds.center;
        foreach (var item in ZWidget<GameWidget>.instance.fightTopUI.margeBtns)
        {
            if (80013 != item.skillId) continue;
            Transform dt = item.transform.Find("SkillIcon");
            var rect = CzfSingleton<NewGuider>.current.GetComponent<RectTransform>();
            uiPos = rect.InverseTransformPoint(dt.position);
            uiPos.x -= tipsBounds.size.x / 2;
            uiPos.y += tipsBounds.size.y / 2;
            uiPos.x += rect.rect.size.x / 2;
            uiPos.y -= rect.rect.size.y / 2;
            break;
        }

        // 处理提示的遮罩
        RestartUIMask(new Bounds(uiPos, tipsBounds.size));

        DoUITask(234, () =>
        {
            guiderNum = 23401;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 等待施法等待
    /// </summary>
    void GuiderPage_23401()
    {
        canCallNext = false;

        // Time runs under the NEWGUIDE_STOPTIME flag. 80010 is put on cooldown through AttackCD
        // with 0, and finishing the mage task for 80013 closes the mask and leads to 23402.
        RestartCZFTime();
        GamePara.NEWGUIDE_STOPTIME = true;

        SetSkillColding(80010);
        RestartMageTask(80013, null, null, () => 
        {
            StopUIMask();
            guiderNum = 23402;
            canCallNext = true;
        });
    }

    void GuiderPage_23402()
    {
        canCallNext = false;
        // UI task 23402 gets an empty callback, so advancing is left to the skill task. That task
        // lowers NEWGUIDE_STOPTIME, stops dragging, clears the attack task and returns the centre
        // of param_Play2_Skill80013_AttackTo_Bounds before stage 235.
        DoUITask(23402, () =>
        {

        });

        RestartSkillTask(param_Play2_Skill80013_AttackTo_Bounds, 80013, false, () =>
        {
            GamePara.NEWGUIDE_STOPTIME = false;
            CzfSingleton<NewGuider>.current.StopDrag();
            RestartAttackTask(null, (CzfFun<Vector2?>)null);
            guiderNum = 235;
            canCallNext = true;
            return param_Play2_Skill80013_AttackTo_Bounds.center;
        });
    }

    void GuiderPage_235()
    {
        canCallNext = false;

        // A fixed-update loop sets the player's energy and mage points to 0 on every tick. A
        // 2-second timer stops that loop before stage 236, which is why the loop's handle is kept.
        var ForSetVal_process = MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IDoWorkCZF(() =>
        {
            SetRoleValue(null, 0, false);
        }), null);

        MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(2f, () =>
        {
            MonoBehaviourTool.StopCzfTask(CzfFixedUpdateManager.current, ForSetVal_process);
            guiderNum = 236;
            canCallNext = true;
        }), null);
    }

    void GuiderPage_236()
    {
        canCallNext = false;

        // 矩阵敌人向前移动
        var ForSetVal_process = MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IDoWorkCZF(() =>
        {
            SetRoleValue(null, 0, false);
        }), null);
        // Holds energy and mage at zero in the same way while the AI walks to
        // param_Play2_AIMoveTo_Pos. If the move reports failure, including when there is no AI,
        // InitAI places the AI at the target instead. Either way, the 2-second wait then stops the
        // loop.
        MoveAITo(param_Play2_AIMoveTo_Pos, (result) =>
        {
            if (!result)
            {
                InitAI(param_Play2_AIMoveTo_Pos, null, null, null);
            }
            MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(2f, () =>
            {
                MonoBehaviourTool.StopCzfTask(CzfFixedUpdateManager.current, ForSetVal_process);
                guiderNum = 237;
                canCallNext = true;
            }), null);
        });
    }

    void GuiderPage_237()
    {
        canCallNext = false;


        StopCZFTime();
        RestartUIMask(param_ALL_UIMask_Bounds);

        DoUITask(237, () =>
        {
            guiderNum = 238;
            canCallNext = true;
        });
    }

    void GuiderPage_238()
    {
        canCallNext = false;

        // UI task 238 returns the AI to automatic control before stage 239.
        DoUITask(238, () =>
        {
            // AI恢复自动控制
            InitAI(null, null, null, true);
            guiderNum = 239;
            canCallNext = true;
        });
    }

    void GuiderPage_239()
    {
        canCallNext = false;

        #region 进入正常老的蓝投恢复速度
        // Closes the second battle: mage recovery returns to 1, tasks are released, and time and
        // the mask are restored. Energy is set to 10, and stage 300 is saved.
        GamePara.DEFAULT_MAGE_RECOVER_SPEED_RATE = 1f;
        RestartAttackTask(null, (CzfFun<Vector2?>)null);
        RestartMoveTask(null, null);
        RestartSkillTask(null, null, null, (CzfFun<Vector2?>)null);

        RestartCZFTime();

        StopUIMask();
        #endregion

        SetRoleValue(null, 10);
        guiderNum = 300;
        canCallNext = true;
        UpdateGuiderID();
    }

    #endregion

    #region 全局编号 300~330

    void GuiderPage_300()
    {
        // 必须是主场景 且非等待状态
        if (!IsScene(mainScene)) return;

        // 阻止下一步执行
        canCallNext = false;

        // A transit page: once the main scene is active it moves straight to 301 without any UI
        // task.
        guiderNum = 301;
        canCallNext = true;
    }

    /// <summary>
    /// 必须是40010请求打开英雄界面
    /// </summary>
    void GuiderPage_301()
    {
        // 阻止下一步执行
        canCallNext = false;

        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_InSkillBtn_UIMask_Bounds, 0));

        #region 执行处理

        DoUITask(301, () =>
        {
            guiderNum = 302;
            canCallNext = true;
        });
        #endregion
    }

    void GuiderPage_302()
    {
        // 必须是英雄界面
        if (!IsCurrentUI<HeroWidget>()) return;


        // 阻止下一步执行
        canCallNext = false;

        RestartUIMask(param_ALL_UIMask_Bounds);
        DoUITask(302, () => 
        {
            // 检测打开30012的学习界面
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_SkillBtn4Click_UIMask_Bounds, 0));

            // DoUICheckSkillButtonClick also finishes when no skill is selected, when the hero
            // widget is not current, or when Space is pressed, not only when 30012 is selected.
            DoUICheckSkillButtonClick(30012, () => 
            {
                guiderNum = 303;
                canCallNext = true;
            });
        });
    }

    void GuiderPage_303()
    {
        // 阻止下一步执行
        canCallNext = false;

        StopUIMask();

        // Exposes the first skill block and waits for 30012 to be the selected block in use, or
        // for Space. The exit button is exposed together with stage 304.
        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_SkillBlock1_UIMask_Bounds, 0));
        DoUITask(303, () =>
        {
            DoUICheckSkillBlockClick(30012, () => 
            {
                guiderNum = 304;
                canCallNext = true;
                RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_OutSkillBtn_UIMask_Bounds, 0));
            });
        });
    }

    void GuiderPage_304()
    {
        // 阻止下一步执行
        canCallNext = false;

        StopUIMask();

        // Reopens the same exit area, and after UI task 304 jumps to 330. The main-widget check in
        // 330 makes it wait until the player has left the hero screen.
        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_OutSkillBtn_UIMask_Bounds, 0));
        DoUITask(304, () =>
        {
            guiderNum = 330;
            canCallNext = true;
        });
    }

    #endregion

    #region 全局编号 330~400

    void GuiderPage_330()
    {
        // 必须是主场景 且非等待状态
        if (!IsScene(mainScene)) return;

        // 必须是主页面
        if (!IsCurrentUI<MainWidge>()) return;

        // 阻止下一步执行
        canCallNext = false;
        // Saves 330 before anything else, so a restart in this battle returns here; sceneLoaded
        // also maps stages 331 to 341 back to 330. The load hook gives the -1 entry and the
        // player's entry the same role, level and skill list.
        UpdateGuiderID();
        StopUIMask();
        RestartUIMask(param_ALL_UIMask_Bounds);

        #region 执行处理
        DoUITask(330, () =>
        {
            // 更新战斗伙伴为司命天使
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_StartPlay_UIMask_Bounds, 0));
            LoadingConfig.NewGuideResetHT = (ht) =>
            {
                var users = ht.GetVal<Hashtable>("users");     // 默认AI US1001
                var formations = ht.GetVal<Hashtable>("formations");   // 默认我方 天使 -1:{"roleid":100005}
                var aiF = formations.GetVal<Hashtable>(-1);
                aiF["rolelv"] = 1;
                aiF["roleid"] = 100008;
                aiF["skills"] = "30012,80013,80021,80031";
                var aiU = users.GetVal<Hashtable>(-1);
                aiU["roleid"] = 100008;
                var meF = formations.GetVal<Hashtable>(ZUserData.instance.userId);
                meF["rolelv"] = 1;
                meF["roleid"] = 100008;
                meF["skills"] = "30012,80013,80021,80031";
                var meU = users.GetVal<Hashtable>(ZUserData.instance.userId);
                meU["roleid"] = 100008;
                LoadingConfig.NewGuideResetHT = null;
                LoadingConfig.NewGuideResetHT = null;
            };

            // 开始载入
            guiderNum = 331;
            canCallNext = true;
        });
        #endregion
    }

    void GuiderPage_331()
    {
        // 必须是加载场景
        if (!IsScene(loadingScene)) return;

        // 加载场景
        StopUIMask();

        guiderNum = 33101;
        canCallNext = true;
    }

    void GuiderPage_33101()
    {
        // 必须是战斗场景
        if (!IsScene(fightScene)) return;
        // Polled until the AI exists. It is placed at param_Play3_AIInit_Pos with hp 1000 and
        // 80013 as its usable skill.
        if (InitAI(param_Play3_AIInit_Pos, 1000, null, false, new int[] { 80013 }))
        {
            guiderNum = 332;
        }
    }

    void GuiderPage_332()
    {
        // 必须是战斗场景
        if (!IsScene(fightScene)) return;
        // StopSkill runs each frame until the battle is ready. Then all player controls stop and
        // time freezes behind a full block for UI task 332.
        StopSkill();
        // 游戏准备完毕
        if (!IsGameReady) return;
        // 阻止下一步执行
        canCallNext = false;
        StopAttack();
        StopSkill();
        StopMove();

        StopCZFTime();

        RestartUIMask(param_ALL_UIMask_Bounds);
        // 设置AI为80013 并施放技能
        DoUITask(332, () =>
        {
            guiderNum = 33201;
            canCallNext = true;
        });
    }

    void GuiderPage_33201()
    {
        canCallNext = false;
        RestartCZFTime();
        // Lets the battle run for param_Play3_AICast80013_WaitTime of fixed-update time before the
        // AI acts.
        MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(param_Play3_AICast80013_WaitTime, () => 
        {
            guiderNum = 333;
            canCallNext = true;
        }), null);
    }

    void GuiderPage_333()
    {
        canCallNext = false;
        StopUIMask();

        RestartAttackTask(null, (CzfFun<Vector2?>)null);
        RestartMoveTask(null, null);

        // Gives the AI mana equal to its energyMax, has it learn the 80013 merge, then has it cast
        // 80013 at param_Play3_AICast80013_AttackTo_Pos after param_Play3_AICast80013_LateTime. As
        // in stage 105, only a true result continues.
        InitAI(null, null, (int)GetAIController().energyMax, null, null, null);

        AIMage(80013);

        AICastSkill(80013, param_Play3_AICast80013_AttackTo_Pos, param_Play3_AICast80013_LateTime, (result) => 
        {
            if (result)
            {
                guiderNum = 334;
                canCallNext = true;
            }
            else
            {
                canCallNext = false;
            }
        });
    }

    void GuiderPage_334()
    {
        canCallNext = false;

        StopCZFTime();

        // While time is frozen for UI task 334, the player's energy is raised to its maximum
        // through SetRoleValue's difference calculation.
        SetRoleValue(null, (int)FightController.current.roleController.energyMax);

        DoUITask(334, () =>
        {
            guiderNum = 335;
            canCallNext = true;
        });
    }

    void GuiderPage_335()
    {
        canCallNext = false;

        // The 30012 task accepts a cast only in the static param_Play3_Skill30012_AttackTo_Bounds.
        // Its callback stops dragging, resumes time and returns that area's centre before stage
        // 336.
        RestartSkillTask(param_Play3_Skill30012_AttackTo_Bounds, 30012, false, () =>
        {
            CzfSingleton<NewGuider>.current.StopDrag();

            RestartCZFTime();

            guiderNum = 336;
            canCallNext = true;

            return param_Play3_Skill30012_AttackTo_Bounds.center;
        });

    }

    void GuiderPage_336()
    {
        canCallNext = false;
        // Waits up to param_Play3_Skill30012_LateTime of fixed-update time for the AI's arrows
        // named "JS_80013" to be destroyed. The callback ignores the result, so a timeout or a
        // missing arrow leads to 337 just as a destruction does.
        MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitArrowDestoryCZF(GetAIController(), "JS_80013", param_Play3_Skill30012_LateTime, (result) =>
        {
            guiderNum = 337;
            canCallNext = true;
        }), null);
    }

    void GuiderPage_337()
    {
        canCallNext = false;

        StopCZFTime();

        RestartUIMask(param_ALL_UIMask_Bounds);

        DoUITask(337, () =>
        {
            RestartCZFTime();
            guiderNum = 338;
            canCallNext = true;
        });
    }

    void GuiderPage_338()
    {
        // Polled while anger is below needAnger: anger is set to needAnger and the page returns,
        // so the check passes on the next frame and the big-skill button is exposed.
        if (!CanAnger)
        {
            SetRoleValue(null, null, null, true);
            return;
        }

        canCallNext = false;

        StopCZFTime();

        StopUIMask();
        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_Play3_SkillBig_UIMask_Bounds, 1));

        DoUITask(338, () =>
        {
            guiderNum = 339;
            canCallNext = true;
        });
    }

    void GuiderPage_339()
    {
        canCallNext = false;

        // With no range and auto set, the task ends when 80003 is cast; time then resumes and
        // stage 340 begins.
        RestartSkillTask(null, 80003, true, () =>
        {
            StopUIMask();

            RestartCZFTime();

            guiderNum = 340;
            canCallNext = true;
        });
    }

    void GuiderPage_340()
    {
        canCallNext = false;
        // Mage, attack and skill input are stopped while the big skill plays out for
        // param_Play3_SkillBig_LateTime of fixed-update time.
        StopMage();
        StopAttack();
        StopSkill();

        MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, IWaitTimeCZF(param_Play3_SkillBig_LateTime, () => 
        {
            guiderNum = 341;
            canCallNext = true;
        }), null);
    }

    void GuiderPage_341()
    {
        canCallNext = false;

        StopCZFTime();

        RestartUIMask(param_ALL_UIMask_Bounds);

        DoUITask(341, () =>
        {
            guiderNum = 342;
            canCallNext = true;
        });
    }

    void GuiderPage_342()
    {
        Debug.Log("完成新手教程");

        // Releases every task, restores time and mage recovery, returns the AI to automatic
        // control and removes every "1Tutorial" entry. canCallNext stays open, so stage 350, now
        // saved, runs as soon as the player is back on the main widget.
        GamePara.DEFAULT_MAGE_RECOVER_SPEED_RATE = 1f;
        RestartAttackTask(null, (CzfFun<Vector2?>)null);
        RestartMoveTask(null, null);
        RestartSkillTask(null, null, null, (CzfFun<Vector2?>)null);
        RestartCZFTime();
        RestartMageTask(null, null, null, null);
        InitAI(null, null, null, true);

        StopUIMask();

        GamePara.FIGHT_SINGLE_TYPES.RemoveAll((temp) => { return (temp == "1Tutorial"); });
        canCallNext = true;
        guiderNum = 350;
        UpdateGuiderID();
    }

    #endregion

    #region 全局编号 350~400

    /// <summary>
    /// 跳转地英雄界面
    /// </summary>
    void GuiderPage_350()
    {
        // 必须是主场景 且非等待状态
        if (!IsLogin) return;
        if (!IsScene(mainScene)) return;

        // 必须是主页面
        if (!IsCurrentUI<MainWidge>()) return;

        #region 如果已经是第30012则直接跳转过
        // Reads the current formation's role id. If it is already 100005, the hero-switch lessons
        // are skipped and stage 400 follows; otherwise UI task 350 exposes the hero entry button.
        RestartUIMask(param_ALL_UIMask_Bounds);
        // 阻止下一步执行
        canCallNext = false;
        var formation = ZUserData.instance.GetCurrentFormation();
        if (formation.GetVal<int>("roleid", 0) == 100005)
        {
            guiderNum = 400;
            canCallNext = true;
            return;
        }
        #endregion

        #region 执行处理
        DoUITask(350, () =>
        {
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_InSkillBtn_UIMask_Bounds, 0));
            guiderNum = 35001;
            canCallNext = true;
        });
        #endregion
    }

    /// <summary>
    /// 选择 天使 30012
    /// 进入英雄界面
    /// </summary>
    void GuiderPage_35001()
    {
        // 必须是英雄界面
        if (!IsCurrentUI<HeroWidget>()) return;
        StopUIMask();
        RestartUIMask(param_ALL_UIMask_Bounds);
        // Vertical scrolling of the hero list is turned off while the player is guided through it.
        // The page is polled until the hero widget is active and its list is filled, and only then
        // closes canCallNext.
        ZWidget<HeroWidget>.instance.heroContent.vertical = false;

        // 获得英雄列表列表
        var heroTemps = ZWidget<HeroWidget>.instance.heroTemps;
        if (heroTemps == null || heroTemps.Count == 0) return;


        // 阻止下一步执行
        canCallNext = false;

        DoUITask(35001, () =>
        {
            #region 开始检测判断
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_HeroCheck0_UIMask_Bounds, 0));

            Coroutine coro = null;
            // Polls every frame until the shown hero is 100006. As in 21202, the coro check skips
            // the first call, which runs synchronously.
            coro = StartCoroutine(IDoWork(() =>
            {
                if (ZWidget<HeroWidget>.instance.currentHeroTemp.roleId == 100006 && coro != null)
                {
                    StopCoroutine(coro);
                    guiderNum = 351;
                    canCallNext = true;
                }
            }));
            #endregion
        });
    }

    /// <summary>
    /// 选择 天使 30012
    /// 进入英雄界面
    /// </summary>
    void GuiderPage_351()
    {
        // 必须是英雄界面
        if (!IsCurrentUI<HeroWidget>()) return;
        StopUIMask();
        RestartUIMask(param_ALL_UIMask_Bounds);
        // Uses the same waits as 35001. The mask then moves to the second hero switch area, and
        // stage 352 follows.
        ZWidget<HeroWidget>.instance.heroContent.vertical = false;

        // 获得英雄列表列表
        var heroTemps = ZWidget<HeroWidget>.instance.heroTemps;
        if (heroTemps == null || heroTemps.Count == 0) return;


        // 阻止下一步执行
        canCallNext = false;

        DoUITask(351, () =>
        {
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_HeroCheck_UIMask_Bounds, 0));
            guiderNum = 352;
            canCallNext = true;
        });
    }

    /// <summary>
    /// 切换到指定英雄后提示点击选中按钮
    /// </summary>
    void GuiderPage_352()
    {
        // Polled until the shown hero is 100005; vertical scrolling is given back before the
        // select button is exposed.
        if (ZWidget<HeroWidget>.instance.currentHeroTemp.roleId != 100005)
        {
            return;
        }
        canCallNext = false;
        ZWidget<HeroWidget>.instance.heroContent.vertical = true;

        RestartUIMask(param_ALL_UIMask_Bounds);

        DoUITask(352, () => 
        {
            // 点击选中按钮
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_HeroSelectBtn_UIMask_Bounds, 0));

            guiderNum = 353;
            canCallNext = true;
        });   
    }

    /// <summary>
    /// 退出
    /// </summary>
    void GuiderPage_353()
    {
        // Polled until the current formation's role id is 100005. Then UI task 353 exposes the
        // exit button and sets stage 400.
        var formation = ZUserData.instance.GetCurrentFormation();
        if (formation.GetVal<int>("roleid", 0) != 100005) return;
        // 必须出引导状态
        canCallNext = false;

        RestartUIMask(param_ALL_UIMask_Bounds);

        DoUITask(353, () => 
        {
            RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_OutSkillBtn_UIMask_Bounds, 0));
            guiderNum = 400;
            canCallNext = true;
        });
    }

    void GuiderPage_400()
    {
        // 必须是主场景 且非等待状态
        if (!IsLogin) return;
        if (!IsScene(mainScene)) return;
        // 必须是主页面
        if (!IsCurrentUI<MainWidge>()) return;

        // 阻止下一步执行
        canCallNext = false;

        // The last server-driven stage. After UI task 400, stage 100000 is set and saved, so
        // sceneLoaded's counting of entries applies from the next main-scene visit.
        RestartUIMask(param_ALL_UIMask_Bounds);

        DoUITask(400, () =>
        {
            canCallNext = true;
            guiderNum = 100000;
            UpdateGuiderID();
        });
    }

    #endregion

    #region 全局编号 100000 客户端引导

    void GuiderPage_100000()
    {
        // 必须是主场景 且非等待状态
        if (!IsLogin) return;
        if (!IsScene(mainScene)) return;

        // 必须是主页面
        if (!IsCurrentUI<MainWidge>()) return;

        // 阻止下一步执行
        canCallNext = false;

        // 剧情开始
        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_ALL_UIMask_Bounds, 0));

        #region 执行处理懂过
        // The full-area bounds here pass through TransNGBounds with the argument 0 before UI task
        // 100000 leads to 99998.
        DoUITask(100000, () =>
        {
            guiderNum = 99998;
            canCallNext = true;
        });
        #endregion
    }

    void GuiderPage_99998()
    {
        canCallNext = false;

        // 点击魔宠的透明区
        RestartUIMask(NewGuiderControllerTools.TransNGBounds(param_ClickPP_UIMask_Bounds, 0));

        // UI task 99998 is started, but the same call also sets stage 99999 and reopens
        // canCallNext. Stage 99999 therefore starts polling next frame without waiting for the
        // task's callback.
        DoUITask(99998, () => 
        {
            StopUIMask();
            guiderNum = 99999;
            canCallNext = true;
        });

        guiderNum = 99999;
        canCallNext = true;
    }

    void GuiderPage_99999()
    {
        // 打开战宠
        if (!IsLogin) return;
        if (!IsScene(mainScene)) return;
        if (!IsCurrentUI<MainWidge>()) return;
        // Polled until the main widget reports isOpen. The mask then closes and the completion
        // mark is saved. canCallNext stays closed, so Update calls no further page.
        if (!ZWidget<MainWidge>.instance.isOpen) return;

        canCallNext = false;

        StopUIMask();

        UpdateGuiderID(100000 * 1000);
    }
    #endregion

    #endregion

    #region 辅助方法

    #region 时间操作方法

    /// <summary>
    /// 添加等待的时间（等待受战斗场景参数影响）
    /// </summary>
    /// <param name="waitTime"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    IEnumerator IWaitTimeCZF(float waitTime, CzfEvent callback)
    {
        // Counts down by CzfFixedUpdateManager.deltaTime after each yield of
        // CzfFixedUpdateManager.wait, so it follows the fixed-update manager's clock rather than
        // Unity frame time. For example, 0.1 with a delta of 0.05 needs two ticks. A wait of zero
        // or less runs the callback on the first step without yielding.
        while (waitTime > 0)
        {
            yield return CzfFixedUpdateManager.wait;
            waitTime -= CzfFixedUpdateManager.deltaTime;
        }
        if (callback != null)
        {
            callback.Invoke();
        }
    }

    /// <summary>
    /// 添加等待的时间（按普通帧时间计算）
    /// </summary>
    /// <param name="waitTime"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    IEnumerator IWaitTime(float waitTime, Action callback)
    {
        // Uses Time.deltaTime per frame, so StopCZFTime does not pause this wait, while Unity's
        // own time scale does.
        while (waitTime > 0)
        {
            yield return null;
            waitTime -= Time.deltaTime;
        }
        if (callback != null)
        {
            callback.Invoke();
        }
    }
    #endregion

    #region 引导角色操作处理方法

    /// <summary>
    /// 获得AI的控制器
    /// </summary>
    /// <returns></returns>
    RoleController GetAIController()
    {
        // Returns the first entry in allRoles whose isAI flag is set. It returns null when no
        // fight is running or no AI exists yet; with several AI roles, the dictionary's
        // enumeration order decides which one is returned.
        if (FightController.current == null) return null;
        var roleList = FightController.current.allRoles;
        foreach (var item in roleList)
        {
            if (!item.Value.isAI) continue;
            return item.Value;
        }
        return null;
    }

    #endregion

    #region 协程办法

    /// <summary>
    /// 等待特定事件的方法
    /// </summary>
    /// <param name="workAction"></param>
    /// <returns></returns>
    IEnumerator IDoWorkCZF(Action workAction)
    {
        // Runs the action at once and then after every fixed-update tick, with no end. Callers
        // must keep the handle and stop it, as stages 235 and 236 do.
        if (workAction == null) yield break;
        while (true)
        {
            workAction();
            yield return CzfFixedUpdateManager.wait;
        }
    }

    /// <summary>
    /// 等待是特定的Update
    /// </summary>
    /// <param name="workAction"></param>
    /// <returns></returns>
    IEnumerator IDoWork(Action workAction)
    {
        // The same endless loop on Unity frames. The first call happens inside StartCoroutine,
        // before the caller has stored the returned Coroutine.
        if (workAction == null) yield break;
        while (true)
        {
            workAction();
            yield return null;
        }
    }

    /// <summary>
    /// 等待召唤物销毁
    /// </summary>
    /// <param name="resultCallback">true 判定为出现了指定召唤物 false 没召唤或超时</param>
    /// <returns></returns>
    private IEnumerator IWaitServantDestoryCZF(RoleController role, string servantType, float maxWaitTime, CzfEvent<bool> resultCallback)
    {
        // 没完成
        bool destoryed = false;
        // 计数
        int count = 0;
        // Attaches a self-removing handler to every servant of the role's team whose perfabId
        // matches; each handler sets destoryed and reports true when its servant is destroyed.
        // With no match, false is reported at once. Otherwise the loop waits up to maxWaitTime of
        // fixed-update time and reports false if nothing was destroyed.
        foreach (var item in role.team.servants)
        {
            if (item.perfabId != servantType) continue;
            CzfEvent<SkillCreated, RoleController> func = null;
            func = (arg1, arg2) =>
            {
                item.OnMyDestroy -= func;
                destoryed = true;
                resultCallback.Invoke(true);
            };
            item.OnMyDestroy += func;
            count += 1;
        }
        if (count == 0)
        {
            resultCallback.Invoke(false);
            yield break;
        }
        // 等待
        float time = 0;
        while (time < maxWaitTime && !destoryed)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
        }
        // 结果处理
        if (!destoryed)
        {
            resultCallback.Invoke(false);
        }
    }

    /// <summary>
    /// 等待炮弹销毁
    /// </summary>
    /// <param name="resultCallback">true 判定为出现了指定炮弹 false 没出现或超时</param>
    /// <returns></returns>
    private IEnumerator IWaitArrowDestoryCZF(RoleController role, string arrowType, float maxWaitTime, CzfEvent<bool> resultCallback)
    {
        // 没完成
        bool destoryed = false;
        // 计数
        int count = 0;
        // Matches arrows by GameObject name. The shared destoryed flag makes the callback fire
        // exactly once: the first destruction reports true, and a timeout or no matching arrow
        // reports false. Handlers still attached after a timeout find the flag set and stay
        // silent.
        foreach (var item in role.arrows)
        {
            if (item.gameObject.name != arrowType) continue;
            CzfEvent<SkillCreated, RoleController> func = null;
            func = (arg1, arg2) =>
            {
                item.OnMyDestroy -= func;
                if (!destoryed)
                {
                    destoryed = true;
                    resultCallback.Invoke(true);
                }
            };
            item.OnMyDestroy += func;
            count += 1;
        }
        if (count == 0)
        {
            if (!destoryed)
            {
                destoryed = true;
                resultCallback.Invoke(false);
            }
            yield break;
        }
        // 等待
        float time = 0;
        while (time < maxWaitTime && !destoryed)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
        }
        // 结果处理
        if (!destoryed)
        {
            destoryed = true;
            resultCallback.Invoke(false);
        }
    }
    #endregion

    #region 显示遮罩BUG检测

    /// <summary>
    /// 清理方块集合
    /// </summary>
    /// <param name="targetList"></param>
    void ClearCube(List<GameObject> targetList)
    {
        // Destroys every debug cube in the list and then empties it; a null list is ignored.
        if (targetList == null) return;
        foreach (var item in targetList)
        {
            GameObject.Destroy(item);
        }
        targetList.Clear();
    }

    /// <summary>
    /// 生成方块来确定UI遮罩位置
    /// </summary>
    /// <returns></returns>
    void CreateUICube(float x1, float y1, float x2, float y2)
    {
        // Draws a debug cube over a guide mask area. (x1, y1) is read with y measured from the top
        // of the screen, so the screen height is added: with a height of 1080, y1 = −350 gives
        // 730. The other corner lies (x2, −y2) away. Both corners go through the UI camera's
        // viewport, then out to world space through the fight camera when it is enabled, or
        // through the UI camera otherwise.
        Vector3 UI1Pos = new Vector2(x1, ZUITool.instance.GetScreenSize().y + y1);
        Vector3 UI2Pos = UI1Pos + new Vector3(x2, -y2);
        Vector3 temp1Pos = VectorTool.SetZ(ZUITool.instance.SCanvas.worldCamera.ScreenToViewportPoint(UI1Pos), 0);
        if(FightController.current!= null && FightController.current.fightCamera!= null&& FightController.current.fightCamera.enabled)
        {
            temp1Pos = VectorTool.SetZ(FightController.current.fightCamera.ViewportToWorldPoint(temp1Pos), 0);
        }
        else
        {
            temp1Pos = VectorTool.SetZ(ZUITool.instance.SCanvas.worldCamera.ViewportToWorldPoint(temp1Pos), 0);
        }
        Vector3 temp2Pos = VectorTool.SetZ(ZUITool.instance.SCanvas.worldCamera.ScreenToViewportPoint(UI2Pos), 0);
        if (FightController.current != null && FightController.current.fightCamera != null && FightController.current.fightCamera.enabled)
        {
            temp2Pos = VectorTool.SetZ(FightController.current.fightCamera.ViewportToWorldPoint(temp2Pos), 0);
        }
        else
        {
            temp2Pos = VectorTool.SetZ(ZUITool.instance.SCanvas.worldCamera.ViewportToWorldPoint(temp2Pos), 0);
        }
        // The centre is the midpoint of the two corners. The scale uses half of their absolute
        // difference on each axis, with depth 1.
        Vector3 pos = (temp1Pos + temp2Pos) / 2;
        Vector2 size = (temp1Pos - temp2Pos) / 2;
        size.x = Mathf.Abs(size.x);
        size.y = Mathf.Abs(size.y);
        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        cube.transform.position = pos;
        cube.transform.localScale = new Vector3(size.x, size.y, 1);
        uiCubeList.Add(cube);
        Debug.Log("UI遮罩数据:" + x1 + " " + y1 + " " + x2 + " " + y2 + "\n转换后的世界坐标:" + pos + " " + size);
    }

    /// <summary>
    /// 接受目标位置
    /// </summary>
    /// <param name="bounds"></param>
    void CreateFightCube(Bounds bounds)
    {
        // A debug cube for a world-space task area, placed at the bounds centre with the bounds
        // size as its scale and a depth of 1.
        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        cube.transform.position = bounds.center;
        cube.transform.localScale = VectorTool.SetZ(bounds.size, 1);
        rangeCubeList.Add(cube);
        Debug.Log("指定目标数据:" + bounds);
    }

    #endregion

    #region 各种状态处理方法

    #region 时间

    /// <summary>
    /// 战斗场景停止游戏时间流逝
    /// </summary>
    void StopCZFTime()
    {
        // Sets the frame-sync scale used only by the tutorial: 0 freezes battle time and 1
        // restores it. No earlier value is kept, so a restart always returns to 1.
        CzfSingleton<FrameSync>.current.newGuiderTimeScale = 0;
    }

    /// <summary>
    /// 战斗场景恢复游戏时间
    /// </summary>
    void RestartCZFTime()
    {
        CzfSingleton<FrameSync>.current.newGuiderTimeScale = 1;
    }

    #endregion

    #region 普通攻击

    /// <summary>
    /// 停止普通攻击
    /// </summary>
    void StopAttack()
    {
        FightController.current.StopAttack();
    }
    /// <summary>
    /// 进入普通攻击Task
    /// </summary>
    /// <param name="clickRange"></param>
    /// <param name="overGetPasTask"></param>
    void RestartAttackTask(Bounds? clickRange, CzfFun<Vector2?> overGetPasTask, bool overRest = true)
    {
        // Forwards the range and position callback unchanged. With showCube on, the old range cube
        // is replaced, or a missing range is only logged.
        FightController.current.RestartAttackTask(clickRange, overGetPasTask, overRest);
        if (showCube)
        {
            ClearCube(rangeCubeList);
            if (clickRange == null)
            {
                Debug.Log("普攻:无范围");
                return;
            }
            CreateFightCube(clickRange.Value);
        }
    }
    /// <summary>
    /// 进入普通攻击Task
    /// </summary>
    /// <param name="clickRange"></param>
    /// <param name="overTask"></param>
    void RestartAttackTask(Bounds? clickRange, CzfEvent overTask, bool overReset = true)
    {
        // Wraps a plain callback in one that returns null, so FightController receives no position
        // from it.
        FightController.current.RestartAttackTask(clickRange, () =>
        {
            if (overTask != null)
            {
                overTask();
            }
            return null;

        }, overReset);
        if (showCube)
        {
            ClearCube(rangeCubeList);
            if (clickRange == null)
            {
                Debug.Log("普攻:无范围");
                return;
            }
            CreateFightCube(clickRange.Value);
        }
    }
    #endregion

    #region 技能攻击

    /// <summary>
    /// 停止技能攻击
    /// </summary>
    void StopSkill()
    {
        FightController.current.StopSkill();
    }
    /// <summary>
    /// 进入技能Task
    /// </summary>
    /// <param name="clickRange">触发范围</param>
    /// <param name="skillID">技能ID</param>
    /// <param name="auto">可以施放的时间</param>
    /// <param name="overTask">结束回调</param>
    void RestartSkillTask(Bounds? clickRange, int? skillID, bool? auto, CzfEvent overTask)
    {
        // Wraps the plain callback in the same way as the attack overload, so no position is
        // returned to FightController.
        FightController.current.RestartSkillTask(clickRange, skillID, auto, () =>
        {
            if (overTask != null)
                overTask();
            return null;
        });
        if (showCube)
        {
            ClearCube(rangeCubeList);
            if (clickRange == null)
            {
                Debug.Log("技能:无范围");
                return;
            }
            CreateFightCube(clickRange.Value);
        }
    }
    /// <summary>
    /// 进入技能Task
    /// </summary>
    /// <param name="clickRange">触发范围</param>
    /// <param name="skillID">技能ID</param>
    /// <param name="auto">可以施放的时间</param>
    /// <param name="overGetPosTask">OverPos优先</param>
    void RestartSkillTask(Bounds? clickRange, int? skillID, bool? auto, CzfFun<Vector2?> overGetPosTask)
    {
        // Used when the end callback supplies a target position, and, through a null cast, when a
        // page clears the skill task.
        FightController.current.RestartSkillTask(clickRange, skillID, auto, overGetPosTask);
        if (showCube)
        {
            ClearCube(rangeCubeList);
            if (clickRange == null)
            {
                Debug.Log("技能:无范围");
                return;
            }
            CreateFightCube(clickRange.Value);
        }
    }

    #endregion

    #region 自己移动

    /// <summary>
    /// 停止自己移动
    /// </summary>
    void StopMove()
    {
        FightController.current.StopMove();
    }

    /// <summary>
    ///  进入自己移动
    /// </summary>
    /// <param name="moveRange"></param>
    /// <param name="overTask"></param>
    /// <returns></returns>
    void RestartMoveTask(Bounds? moveRange, CzfEvent overTask)
    {
        // Forwards to RestartMove; overTask runs when FightController finishes the move, which
        // stage 101 relies on.
        FightController.current.RestartMove(moveRange, overTask);
        if (showCube)
        {
            ClearCube(rangeCubeList);
            if (moveRange == null)
            {
                Debug.Log("移动:无范围");
                return;
            }
            CreateFightCube(moveRange.Value);
        }
    }

    #endregion

    #region 裂变施法

    /// <summary>
    /// 停止裂变
    /// </summary>
    void StopMage()
    {
        FightController.current.StopMage();
    }

    /// <summary>
    /// 裂变
    /// </summary>
    /// <param name="mageID"></param>
    /// <param name="bounds"></param>
    /// <param name="canDrag"></param>
    /// <param name="overTask"></param>
    void RestartMageTask(int? mageID, Bounds? bounds, bool? canDrag, CzfEvent overTask)
    {
        // Forwards the mage id, area, drag flag and end callback unchanged; only the debug cube
        // handling is added here.
        FightController.current.RestartMageTask(mageID, bounds, canDrag, overTask);
        if (showCube)
        {
            ClearCube(rangeCubeList);
            if (bounds == null)
            {
                Debug.Log("裂变:无范围");
                return;
            }
            CreateFightCube(bounds.Value);
        }
    }

    #endregion

    #region UI遮罩

    /// <summary>
    /// 停止UI遮罩
    /// </summary>
    void StopUIMask()
    {
        CzfSingleton<NewGuider>.current.CloseMask();
    }

    /// <summary>
    /// UI遮罩
    /// </summary>
    /// <param name="showRange"></param>
    void RestartUIMask(Bounds showRange)
    {
        if (showRange == default(Bounds)) showRange = new Bounds(new Vector2(0, 0), new Vector3(0, 0));
        // Bounds are read as centre x/y and size x/y in guide coordinates. In the battle scene the
        // fight variant of the transparent-area call is used, and the normal one elsewhere. With
        // showCube on, the UI cube is redrawn for the same area.
        if (IsScene(fightScene))
            CzfSingleton<NewGuider>.current.LucencyAreaFight(showRange.center.x, showRange.center.y, showRange.size.x, showRange.size.y);
        else
            CzfSingleton<NewGuider>.current.LucencyArea(showRange.center.x, showRange.center.y, showRange.size.x, showRange.size.y);
        if (showCube)
        {
            ClearCube(uiCubeList);
            CreateUICube(showRange.center.x, showRange.center.y, showRange.size.x, showRange.size.y);
        }
    }

    /// <summary>
    /// 执行UI任务
    /// </summary>
    /// <param name="taskID"></param>
    /// <param name="overTask"></param>
    void DoUITask(int taskID, CzfEvent overTask)
    {
        // Loads guide task taskID into the NewGuider overlay. The callback, when given, is handed
        // over and is how most pages set their next stage.
        CzfSingleton<NewGuider>.current.Load(taskID, overTask);
    }

    /// <summary>
    /// 隐藏法师技能
    /// </summary>
    /// <param name="skillid"></param>
    void HideSkill(int skillid)
    {
        FightController.current.HideSkill(skillid);
    }

    /// <summary>
    /// 重新显示技能按钮
    /// </summary>
    /// <param name="skillid"></param>
    void ReshowSkill(int skillid)
    {
        FightController.current.ReshowSkill(skillid);
    }

    /// <summary>
    /// 等待匹配到特定技能按钮后执行 判定匹配到的SKILLID
    /// </summary>
    /// <param name="overTask"></param>
    void DoUICheckSkillButtonClick(int skillid, CzfEvent overTask)
    {
        // Outside the hero widget the callback runs at once. Inside it, a per-frame loop calls it
        // once when the selected skill has model id skillid, when no skill is selected, or when
        // Space is pressed. overTask is then set to null, which stops the loop. Because tempCoro
        // is still null during the synchronous first pass, a match there stops the loop on the
        // following frame instead.
        if (IsCurrentUI<HeroWidget>())
        {
            SkillPanel p = ((HeroWidget)ZWidgetBase.current).skillPanel;
            Coroutine tempCoro = null;
            tempCoro = StartCoroutine(IDoWork(() =>
            {
                if (p.currentHeroSkillTemp != null && p.currentHeroSkillTemp.modelId == skillid)
                {
                    if (overTask != null)
                    {
                        overTask();
                    }
                    overTask = null;
                }
                else if (p.currentHeroSkillTemp == null)
                {
                    if (overTask != null)
                    {
                        overTask();
                    }
                    overTask = null;
                }
                else if (Input.GetKeyDown(KeyCode.Space))
                {
                    if (overTask != null)
                    {
                        overTask();
                    }
                    overTask = null;
                }

                // 判断協程是否被解除
                if (overTask == null)
                {
                    if (tempCoro != null)
                        StopCoroutine(tempCoro);
                }
            }));
        }
        else
        {
            if (overTask != null)
                overTask();
        }
    }

    /// <summary>
    /// 等待匹配到特定技能方块后执行
    /// </summary>
    /// <param name="overTask"></param>
    void DoUICheckSkillBlockClick(int skillid, CzfEvent overTask)
    {
        // Follows the same pattern, but the condition is the selected merge skill having skillid
        // with IsUsing true, or Space being pressed. An empty selection keeps the loop waiting.
        if (IsCurrentUI<HeroWidget>())
        {
            SkillPanel p = ((HeroWidget)ZWidgetBase.current).skillPanel;
            Coroutine tempCoro = null;
            tempCoro = StartCoroutine(IDoWork(() =>
            {
                if (p.currentMargeSkill != null && p.currentMargeSkill.skillId == skillid && p.currentMargeSkill.IsUsing)
                {
                    if (overTask != null)
                    {
                        overTask();
                    }
                    overTask = null;
                }

                else if (Input.GetKeyDown(KeyCode.Space))
                {
                    if (overTask != null)
                    {
                        overTask();
                    }
                    overTask = null;
                }

                // 判断協程是否被解除
                if (overTask == null)
                {
                    if (tempCoro != null)
                        StopCoroutine(tempCoro);
                }
            }));
        }
        else
        {
            if (overTask != null)
                overTask();
        }
    }

    /// <summary>
    /// 显示指定技能按钮
    /// 
    /// Fight:TopUI增加HideSkillUI
    /// </summary>
    /// <param name="skillIDs"></param>
    void HideSkillUI(params int[] skillIDs)
    {
        // Passes the same ids to whichever of GameWidget and FightTopUI exist. Called with no ids,
        // it passes an empty array.
        if (ZWidget<GameWidget>.instance != null)
        {
            ZWidget<GameWidget>.instance.HideSkillUI(skillIDs);
        }
        if (FightTopUI.instance != null)
        {
            FightTopUI.instance.HideSkillUI(skillIDs);
        }
    }
    #endregion

    #region AI方法 AI 红蓝情况接口

    /// <summary>
    /// AI释放技能
    /// </summary>
    /// <param name="skillID">技能ID</param>
    /// <param name="targetPos">目标ID</param>
    /// <param name="waitTime">延迟等待</param>
    /// <param name="overTask">True 被技能打到 False 未施放</param>
    void AICastSkill(int skillID, Vector3 targetPos, float waitTime, CzfEvent<bool> overTask)
    {
        // Reports false at once when there is no AI or it lacks a RoleAI component. Otherwise
        // NP_Attack receives the skill, target and delay, and its two callbacks map to true and
        // false.
        var aiCtrol = GetAIController();
        if (aiCtrol == null)
        {
            if (overTask != null)
            {
                overTask(false);
            }
            return;
        }
        var aiCom = aiCtrol.GetCom<RoleAI>();
        if (aiCom == null)
        {
            if (overTask != null)
            {
                overTask(false);
            }
            return;
        }
        aiCom.NP_Attack(skillID, targetPos, waitTime, () =>
        {
            if (overTask != null)
            {
                overTask(true);
            }
        },
        () =>
        {
            if (overTask != null)
            {
                overTask(false);
            }
        });
    }

    /// <summary>
    /// 初始化AI状态
    /// </summary>
    /// <param name="initPos"></param>
    /// <param name="hp"></param>
    /// <param name="mana"></param>
    /// <param name="autoControl"></param>
    /// <param name="useIDs"></param>
    /// <param name="canUseAction"></param>
    /// <returns></returns>
    bool InitAI(Vector2? initPos, int? hp, int? mana, bool? autoControl, int[] useIDs = null, bool[] canUseAction = null)
    {
        // Null arguments pass straight to NP_Init. A false result only means the AI or its RoleAI
        // is not there yet, which the battle entry pages use to poll.
        var aiCtrol = GetAIController();
        if (aiCtrol == null)
        {
            return false;
        }
        var aiCom = aiCtrol.GetCom<RoleAI>();
        if (aiCom == null)
        {
            return false;
        }
        aiCom.NP_Init(initPos, hp, mana, autoControl, useIDs, canUseAction);
        return true;
    }

    /// <summary>
    /// 移动场景中的敌人
    /// </summary>
    /// <param name="targetPos"></param>
    /// <param name="overTask"></param>
    void MoveAITo(Vector2 targetPos, CzfEvent<bool> overTask)
    {
        // Reports false without an AI or RoleAI. Otherwise NP_MoveTo's success and failure
        // callbacks map to true and false; stage 236 uses false to place the AI directly.
        var aiCtrol = GetAIController();
        if (aiCtrol == null)
        {
            if (overTask != null)
            {
                overTask(false);
            }
            return;
        }
        var aiCom = aiCtrol.GetCom<RoleAI>();
        if (aiCom == null)
        {
            if (overTask != null)
            {
                overTask(false);
            }
            return;
        }
        aiCom.NP_MoveTo(targetPos, () =>
        {
            if (overTask != null)
            {
                overTask(true);
            }
        },
        () =>
        {
            if (overTask != null)
            {
                overTask(false);
            }
        });
    }

    /// <summary>
    /// 学习法师
    /// </summary>
    bool AIMage(int mageID)
    {
        // Returns NP_Mage's result, or false when there is no AI or RoleAI.
        var aiCtrol = GetAIController();
        if (aiCtrol == null)
        {
            return false;
        }
        var aiCom = aiCtrol.GetCom<RoleAI>();
        if (aiCom == null)
        {
            return false;
        }
        return aiCom.NP_Mage(mageID);
    }

    #endregion

    #region 设置角色信息

    /// <summary>
    /// 设置我方角色的红蓝情况
    /// </summary>
    /// <param name="hp"></param>
    /// <param name="mana"></param>
    void SetRoleValue(int? hp = null, int? mana = null, bool? maxMage = null, bool? maxAnger = null)
    {
        // hp sets both the health slider's value and its maximum. Energy changes by the difference
        // from the current value through ChangeEnergy; for example, energy 25 and a target of 10
        // give −15. maxMage sets magePoint to myNeedPoint or 0. maxAnger sets anger to needAnger
        // or 0 and then calls ChangeAnger with 0. Null arguments leave a value untouched, and
        // FightController.current must exist.
        RoleController role = FightController.current.roleController;
        if (hp.HasValue)
        {
            role.hpSlider.value = role.hpSlider.maxValue = hp.Value;
        }
        if (mana.HasValue)
        {
            float nowEnergy = role.energy;
            float targetEnergy = mana.Value;
            float result = targetEnergy - nowEnergy;
            FightController.current.ChangeEnergy(role, result, true);
        }
        if (maxMage.HasValue)
        {
            if (maxMage.Value)
            {
                role.roleMage.magePoint = role.roleMage.myNeedPoint;
            }
            else
            {
                role.roleMage.magePoint = 0;
            }
        }
        if (maxAnger.HasValue)
        {
            if (maxAnger.Value)
            {
                role.anger = GamePara.needAnger;
                FightController.current.ChangeAnger(role, 0);
            }
            else
            {
                role.anger = 0;
                FightController.current.ChangeAnger(role, 0);
            }
        }
    }

    /// <summary>
    /// 创建一个能量球
    /// </summary>
    void CreateEnergyBall(Vector2 pos, float cantAtkTime, float destoryTime, float moveSpeed, int energyValue, CzfEvent destCallBack)
    {
        // Forwards every argument, plus a trailing 0, to EnergyBallCreater; destCallBack is how
        // stage 113 learns the ball is gone.
        EnergyBallCreater.current.CreateEnergyBall(pos, cantAtkTime, destoryTime, moveSpeed, energyValue, destCallBack, 0);
    }

    /// <summary>
    /// 设置技能正在CD
    /// </summary>
    /// <param name="skillID"></param>
    void SetSkillColding(int skillID)
    {
        // Calls AttackCD on the player's role with 0 and the skill id; stage 23401 uses this
        // before the 80013 merge lesson.
        FightController.current.roleController.AttackCD(0, skillID);
    }
    #endregion

    #endregion

    /// <summary>
    /// 施放80023的目标
    /// </summary>
    public static Bounds param_Play1_Skill80023_AttackTo_Bounds = new Bounds(new Vector2(13.39f, 2.775f), new Vector2(10f, 10f));

    /// <summary>
    /// 施放80013的目标
    /// </summary>
    public static Bounds param_Play2_Skill80013_AttackTo_Bounds = new Bounds(new Vector2(11.05f, 2.09f), new Vector2(10f, 10f));
    #endregion
}
