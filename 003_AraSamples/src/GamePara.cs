/*
 * Holds the game's global tuning values and configuration tables as static state that the rest of
 * the game reads. LoadConfigs fetches every table in one network call. It rebuilds the lookup
 * dictionaries, then overwrites the tuning fields from the key/value gameConfig table, using
 * fallbacks where a key is absent, and finally invokes the caller's callback. The getters read
 * those dictionaries, so they depend on LoadConfigs having succeeded first. Several of them log an
 * error and return a default when their table is not loaded; the rest assume it is.
 * ParabolicInitialVelocity turns a launch point and target into an aim angle using the arrowSpeed
 * and gravity fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;

public static class GamePara
{
    /// 新手引导 当发现技能时 停止时间 true false
    public static bool NEWGUIDE_STOPTIME = false;
    /// true自动生成能量球 false 中间自定义生成能量球
    public static bool AUTO_CREATOR_ENERGYBALL = true;
    /// 新手引导中创建弩车
    public static bool CREATE_CROSSBOW = true;

    /// <summary>
    /// Rate multipliers fixed at 1; LoadConfigs does not overwrite them.
    /// </summary>
    public static float DEFAULT_MAGE_RECOVER_SPEED_RATE = 1f;
    public static float DEFAULT_POWER_RECOVER_SPEED_RATE = 1f;
    public static float DEFAULT_ARGER_RECOVER_SPEED_RATE = 1f;

    /// <summary>
    /// Filled by LoadConfigs from the skillAffix, skillArrow and skillServant tables, and keyed by
    /// string rather than int like the other tables.
    /// </summary>
    public static Dictionary<string, Hashtable> skillAffix;
    public static Dictionary<string, Hashtable> skillArrow;
    public static Dictionary<string, Hashtable> skillServant;
    /// <summary>
    /// Raw settings from the gamepara table, stored as strings and read through GetVal&lt;T&gt;, so
    /// each tuning field below is only as current as the last successful LoadConfigs.
    /// </summary>
    public static Hashtable gameConfig;

    // 升级配置相关
    public static Dictionary<int, Dictionary<int, Hashtable>> skillMargeLv = null;

    /// 是否登陆
    public static bool isLogin;

    /// 战斗类型 单机
    public const string FIGHT_TYPE_SINGLE = "1Single";

    /// 战斗类型 新手教程
    public const string FIGHT_TYPE_TUTORIAL = "1Tutorial";

    /// 技能配置
    public static Dictionary<int, Hashtable> skillTemplate;

    /// 角色配置
    public static Dictionary<int, Hashtable> roleTemplate;

    /// 道具配置
    public static Dictionary<int, Hashtable> itemTemplate;

    /// 人物经验配置
    public static Dictionary<int, Hashtable> roleExp;

    /// 竞技场排名
    public static Dictionary<int, Hashtable> duanweitb;
    /// 竞技场翻牌
    public static Dictionary<int, Hashtable> prizeguizetb;

    /// 竞技场配置
    public static Dictionary<int, Hashtable> arenaTemplate;
    /// 对应连胜的配置
    public static Hashtable GetAreaConfig(int winCount)
    {
        // Indexes the dictionary directly, so a winCount with no row throws KeyNotFoundException,
        // and a call before LoadConfigs fails because arenaTemplate is still null.
        return arenaTemplate[winCount];
    }

    /// 竞技场奖励配置
    public static Dictionary<int, Hashtable> arenaprize;

    /// 攻击检测范围
    public const int RANGE_CHECK = 10;

    /// <summary>
    /// Overwritten by LoadConfigs: true only when the jumpFrame setting is 1 or absent.
    /// </summary>
    public static bool JUMP_FRAME = true;
    public static bool DEBUG_FRAME = false;

    /// <summary>
    /// Contains only the single-player type, so FIGHT_TYPE_TUTORIAL is not a member.
    /// </summary>
    public static List<string> FIGHT_SINGLE_TYPES = new List<string>() {
        FIGHT_TYPE_SINGLE
    };

    public static string VERSION
    {
        // Read from Unity's Application.version on every access.
        get { return Application.version; }
    }

    public static bool STARTNEWGUIDE = true;

    /// 战斗场景（包含火炬船的）
    public const string FIGHT_SCENE = "fightScene3D 003";

    /// 箭的特效
    public const string ATTACK_ARROW = "JS_60000";

    /// 层：左边阵营角色
    public const int LAYER_TEAM_LEFT_ROLE = 12;
    /// 层：左边阵营箭只
    public const int LAYER_TEAM_LEFT_ARROW = 13;
    /// 层：左边阵营召唤物
    public const int LAYER_TEAM_LEFT_SERVANT = 14;
    /// 层：左边阵营脚下
    public const int LAYER_TEAM_LEFT_FLOOR = 15;
    /// 层：左边阵营阵法核心
    public const int LAYER_TEAM_LEFT_KERNAL = 20;
    /// 层：右边阵营角色
    public const int LAYER_TEAM_RIGHT_ROLE = 16;
    /// 层：右边阵营箭只
    public const int LAYER_TEAM_RIGHT_ARROW = 17;
    /// 层：右边阵营召唤物
    public const int LAYER_TEAM_RIGHT_SERVANT = 18;
    /// 层：右边阵营脚下
    public const int LAYER_TEAM_RIGHT_FLOOR = 19;
    /// 层：右边阵营阵法核心
    public const int LAYER_TEAM_RIGHT_KERNAL = 21;
    /// 按指定角度发射时，使用此方法可以确定初速度的方向
    public static float LineVelocity(Vector2 target, Vector2 pos0)
    {
        // Returns the angle VectorTool.GetAngle reports from the +x axis to the offset target −
        // pos0; e.g. target (5,3) and pos0 (2,1) pass the offset (3,2).
        Vector2 test = (target - pos0);

        var angle = VectorTool.GetAngle(Vector2.right, test);
        return angle;
    }

    /// 计算当发射速度和初始坐标是确定的时候，要保证箭落到目标位置， 初始的发射角（需要的初速度的第一个解）
    /// 注：求出的角度是基于(0,0)位置的，比如角色的初始坐标在(10,10), 需要从这里发射一只箭， 就需要在调用这个方法的时候，对target做个适当的偏移
    /// 某个发射点超出目标时没有解，返回特定的值
    public static float ParabolicInitialVelocity(RoleController role, Vector2 target, Vector2 pos0)
    {
        var trans = role.GetCom<Transform>();
        // Gravity is passed negated, so the gravity field holds a positive magnitude (23 by
        // default) and the solver gets a downward acceleration; arrowSpeed fixes the launch speed,
        // leaving only the direction to solve.
        var list = MathTool.ParabolicInitialVelocity(pos0, target, -gravity, arrowSpeed);
        // A null list means no trajectory at this speed reaches the target; otherwise only the
        // first solution, list[0], is used.
        if (list != null)
        {
            Vector2 v0 = list[0];
            Vector2 right = trans.right;
            // Measured from the role's own right direction, so the angle is relative to how the
            // role is oriented, not to world +x.
            float ret = (float)VectorTool.GetAngle(right, v0);
            // Left-team roles get the sign flipped, so both sides use opposite sign conventions
            // for the same aim.
            if (role.team == FightController.current.teamL)
            {
                ret = -ret;
            }
            return ret;
        }
        // With no solution the aim is clamped to a limit chosen by comparing the target's height
        // with the role's transform position, not pos0: higher gives maxAimAngle, otherwise
        // minAimAngle.
        if (target.y > trans.position.y)
        {
            return maxAimAngle;
        }
        else
        {
            return minAimAngle;
        }
    }

    /// <summary>
    /// Speed and gravity magnitude fed to MathTool; LoadConfigs replaces them from the arrowSpeed
    /// and arrowgravity settings, keeping these values when the keys are absent.
    /// </summary>
    public static float arrowSpeed = 8.5f;
    public static float gravity = 23;
    /// 箭只有效时间， 时间太小，能力也太小，超出一半的区域无法命中
    public static float arrowLife = 10;
    public static float rangeRate = 1;
    /// <summary>
    /// Fallback aim limits returned by ParabolicInitialVelocity when no trajectory reaches the
    /// target; reloaded from the maxAimAngle and minAimAngle settings.
    /// </summary>
    public static float maxAimAngle = 60;
    public static float minAimAngle = -35;
    /// <summary>
    /// Loaded from settings of the same names; this class only stores them.
    /// </summary>
    public static float energyAddSpeed2 = 2;
    public static float energyAddSpeed2v2 = 2;
    public static float energyAddSpeed22v2 = 2;
    public static float energyAddSpeed2Time = 2;
    public static float needAnger = 100;
    public static float minDiffHpRate = 0.1f;
    /// 施放大招后， 增加能量
    public static float bigSkillAddEnergy = 10;
    /// 动摩擦系数
    public static float friction = 20f;

    /// <summary>
    /// Loaded from the armorStay, armorAdd and armorMax settings, keeping these defaults when a key
    /// is absent.
    /// </summary>
    public static float armorStay = 2f;
    public static float armorAdd = 5f;
    public static float armorMax = 30f;

    /// 个数显示Max
    public static int energyCountMax = 5;
    /// 个数显示Min
    public static int energyCountMin = 3;
    /// 能量球创建数
    public static int energyCreateMax = 5;
    /// 能量球创建数
    public static int energyCreateMin = 1;
    /// 能量球概率
    public static int energyRateMax = 30;
    /// 能量球概率
    public static int energyRateMin = 20;
    /// 常规攻击概率
    public static int normalAttack = 1;
    /// 第一个场景打开
    public static int sceneOpen = 1;
    /// <summary>
    /// Read as ints from the autoScreenSize and showSkillCount settings.
    /// </summary>
    public static int autoScreenSize = 1;
    public static int showSkillCount = 4;
    /// 召唤物血量增加
    public static float lvUpServantHpAdd = 0.5f;
    /// 伤害增加
    public static float lvUpHarmAdd = 0.5f;
    /// 技能产出
    public static float lvUpEnergyRate = 0.7f;
    /// 技能产量上限
    public static float lvUpEnergyMaxRate = 1.3f;
    /// 升级最大数量
    public static int lvUpMax = 5;
    /// 升级费用
    public static float lvUpCost = 0.8f;
    /// 梯队基准角色伤害
    public static float initHarm = 1;
    /// 梯队基准获得血量
    public static float initServantHp = 1;
    /// 全局伤害调节
    public static float harmAdd = 1;
    /// 战斗全速时间
    public static float fightCdTime = 120;
    /// 战斗全速比率
    public static float fightCdRate = 2;

    #region 内部方法
    public static void LoadConfigs(CzfNetManager net, Action<int, object> callback)
    {
        // Issues a single GetAllConfigs request and does all parsing inside the response handler,
        // so the tables stay unset until the server replies and the callback is the only signal
        // that they are ready.
        net.Call("GetAllConfigs", (ret, data) =>
        {
            // Only a zero result code triggers parsing; for any other code the existing tables and
            // fields are left as they were, yet the callback below still runs.
            if (ret == 0)
            {
                Hashtable m = (Hashtable)data;
                // Each table is converted with ToDict2 using its id column; roleexp alone uses
                // level, which GetRoleNextLvExp depends on when it looks up roleLv + 1.
                arenaTemplate = ((Hashtable)m["arenaTemplate"]).ToDict2<int, Hashtable>("id");
                itemTemplate = ((Hashtable)m["itemTemplate"]).ToDict2<int, Hashtable>("id");
                skillTemplate = ((Hashtable)m["skillTemplate"]).ToDict2<int, Hashtable>("id");
                roleTemplate = ((Hashtable)m["roleTemplate"]).ToDict2<int, Hashtable>("id");

                skillAffix = ((Hashtable)m["skillAffix"]).ToDict2<string, Hashtable>("id");
                skillArrow = ((Hashtable)m["skillArrow"]).ToDict2<string, Hashtable>("id");
                skillServant = ((Hashtable)m["skillServant"]).ToDict2<string, Hashtable>("id");
                duanweitb = ((Hashtable)m["duanweitb"]).ToDict2<int, Hashtable>("id");
                arenaprize = ((Hashtable)m["arenaprize"]).ToDict2<int, Hashtable>("id");
                prizeguizetb = ((Hashtable)m["prizeguizetb"]).ToDict2<int, Hashtable>("id");
                roleExp = ((Hashtable)m["roleexp"]).ToDict2<int, Hashtable>("level");

                // Level rows arrive as one flat array and are grouped as skillid → lv → row; e.g.
                // rows (101,1), (101,2), (102,1) give {101:{1,2}, 102:{1}}. A repeated (skillid,
                // lv) pair keeps the later row.
                object[] temp = (object[])m["skillMargeLv"];
                skillMargeLv = new Dictionary<int, Dictionary<int, Hashtable>>();
                foreach (Hashtable itemHt in temp)
                {
                    int skillId = Convert.ToInt32(itemHt["skillid"]);
                    int lv = Convert.ToInt32(itemHt["lv"]);
                    Dictionary<int, Hashtable> temp1;
                    if (!skillMargeLv.TryGetValue(skillId, out temp1))
                    {
                        temp1 = new Dictionary<int, Hashtable>();
                        skillMargeLv[skillId] = temp1;
                    }
                    temp1[lv] = itemHt;
                }

                // Each gamepara row is one key/value pair stored as strings; a repeated key keeps
                // the last row's value.
                object[] gamepara = (object[])m["gamepara"];
                gameConfig = new Hashtable(gamepara.Length);
                foreach (Hashtable ht in gamepara)
                {
                    gameConfig[ht.GetVal<string>("key")] = ht.GetVal<string>("value");
                }
                
                // A nonzero debug setting switches the on-screen console on; this method never
                // switches it off.
                if (gameConfig.GetVal<int>("debug") != 0)
                {
                    ZUITool.instance.console.gameObject.SetActive(true);
                }

                // From here each tuning field is overwritten from gameConfig. Some fallbacks are
                // the field's current value and others a fixed literal, so on a reload a missing
                // key either keeps the field or resets it.
                arrowLife = gameConfig.GetVal<float>("arrowLife", 10);
                arrowSpeed = gameConfig.GetVal<float>("arrowSpeed", arrowSpeed);
                gravity = gameConfig.GetVal<float>("arrowgravity", gravity);
                maxAimAngle = gameConfig.GetVal<float>("maxAimAngle", 60);
                minAimAngle = gameConfig.GetVal<float>("minAimAngle", -40);
                minDiffHpRate = gameConfig.GetVal<float>("minDiffHpRate", 0.1f);
                needAnger = gameConfig.GetVal<float>("needAnger", 100);
                rangeRate = gameConfig.GetVal<float>("rangeRate", 1);
                bigSkillAddEnergy = gameConfig.GetVal<float>("bigSkillAddEnergy", 10);
                friction = gameConfig.GetVal<float>("friction", 20);

                armorStay = gameConfig.GetVal<float>("armorStay", armorStay);
                armorAdd = gameConfig.GetVal<float>("armorAdd", armorAdd);
                armorMax = gameConfig.GetVal<float>("armorMax", armorMax);
                harmAdd = gameConfig.GetVal<float>("harmAdd", harmAdd);

                energyCountMax = gameConfig.GetVal<int>("energyCountMax", energyCountMax);
                energyCountMin = gameConfig.GetVal<int>("energyCountMin", energyCountMin);
                energyCreateMax = gameConfig.GetVal<int>("energyCreateMax", energyCreateMax);
                energyCreateMin = gameConfig.GetVal<int>("energyCreateMin", energyCreateMin);
                energyRateMax = gameConfig.GetVal<int>("energyRateMax", energyRateMax);
                energyRateMin = gameConfig.GetVal<int>("energyRateMin", energyRateMin);
                normalAttack = gameConfig.GetVal<int>("normalAttack", normalAttack);
                sceneOpen = gameConfig.GetVal<int>("sceneOpen", sceneOpen);
                autoScreenSize = gameConfig.GetVal<int>("autoScreenSize", autoScreenSize);
                showSkillCount = gameConfig.GetVal<int>("showSkillCount", showSkillCount);

                energyAddSpeed2 = gameConfig.GetVal<float>("energyAddSpeed2", energyAddSpeed2);
                energyAddSpeed2Time = gameConfig.GetVal<float>("energyAddSpeed2Time", energyAddSpeed2Time);
                energyAddSpeed2v2 = gameConfig.GetVal<float>("energyAddSpeed2v2", energyAddSpeed2v2);
                energyAddSpeed22v2 = gameConfig.GetVal<float>("energyAddSpeed22v2", energyAddSpeed22v2);
                lvUpServantHpAdd = gameConfig.GetVal<float>("lvUpServantHpAdd", lvUpServantHpAdd);
                lvUpHarmAdd = gameConfig.GetVal<float>("lvUpHarmAdd", lvUpHarmAdd);
                lvUpEnergyRate = gameConfig.GetVal<float>("lvUpEnergyRate", lvUpEnergyRate);
                lvUpEnergyMaxRate = gameConfig.GetVal<float>("lvUpEnergyMaxRate", lvUpEnergyMaxRate);
                lvUpMax = gameConfig.GetVal<int>("lvUpMax", lvUpMax);
                lvUpCost = gameConfig.GetVal<float>("lvUpCost", lvUpCost);
                initHarm = gameConfig.GetVal<float>("initHarm", initHarm);
                initServantHp = gameConfig.GetVal<float>("initServantHp", initServantHp);

                // Any jumpFrame value other than 1 turns frame jumping off; an absent key counts
                // as 1.
                JUMP_FRAME = gameConfig.GetVal<int>("jumpFrame", 1) == 1;
                fightCdTime = gameConfig.GetVal<float>("fightCdTime", fightCdTime);
                fightCdRate = gameConfig.GetVal<float>("fightCdRate", fightCdRate);
            }
            // Runs after parsing, so listeners see the new values, and it receives the raw result
            // code and payload whether or not parsing happened.
            if (callback != null)
            {
                callback(ret, data);
            }
        });
    }

    public static int GetRoleNextLvExp(int roleLv)
    {
        if (roleExp == null)
        {
            // A returned 0 means the tables are not loaded, distinct from the -1 returned at the
            // top level.
            Debug.LogError("roleExp尚未初始化");
            return 0;
        }
        // 达到最大等级
        if (!roleExp.ContainsKey(roleLv + 1)) { return -1; }

        // The value comes from the next level's row; e.g. roleLv 3 reads row 4's upexp.
        return roleExp[roleLv + 1].GetVal<int>("upexp");
    }

    public static int GetDuanWei(int point)
    {
        Hashtable duanwei = GetDuanWeiConfig(point);
        // When no range holds the point, id 1 is returned instead of null.
        if (duanwei == null) return 1;
        return duanwei.GetVal<int>("id");
    }

    public static Hashtable GetDuanWeiConfig(int point)
    {
        // Scans rows in dictionary order and returns the first whose weiwang range "min~max" holds
        // the point, min inclusive and max exclusive: for "100~200", 100 matches and 200 does not.
        // Requires duanweitb to be loaded.
        foreach (Hashtable d in duanweitb.Values)
        {
            string weiwang = d.GetVal<string>("weiwang");
            int[] s = weiwang.Split<int>('~');
            int min = s[0];
            int max = s[1];
            if (min <= point && max > point)
            {
                return d;
            }
        }
        // No range matched: the point is logged and null returned, which GetDuanWei turns into id
        // 1.
        Debug.Log(point);
        return null;
    }

    public static float GetRoleHp(float initHp, int roleLv)
    {
        // Hp grows geometrically with level: initHp × rolehpadd^(roleLv − 1). E.g. initHp 100,
        // rolehpadd 1.1, roleLv 3 gives 100 × 1.21 = 121; level 1 returns initHp unchanged.
        return initHp * Mathf.Pow(gameConfig.GetVal<float>("rolehpadd"), roleLv - 1);
    }

    public static string GetServantName(string id)
    {
        // A missing id logs an error and yields an empty string rather than throwing.
        if (skillServant.ContainsKey(id))
        {
            return skillServant[id].GetVal<string>("name");
        }
        else
        {
            Debug.LogError("不存在的召唤物:" + id);
        }
        return string.Empty;
    }

    public static Hashtable GetLvUpInfo(Hashtable info, int lv, int skillId)
    {
        try
        {
            // Works on a clone so the shared template row stays untouched; upgrades for each level
            // from 2 to lv are applied in order, so a later level's value for the same key wins,
            // and lv below 2 returns the plain clone.
            info = info.HtClone();
            for (int i = 2; i <= lv; i++)
            {
                // Levels without a row come back null and are skipped; GetSkillMargelv throws only
                // for level 1, which this loop never requests.
                Hashtable ht = GetSkillMargelv(skillId, i);
                if (ht != null)
                {
                    string upvalue = ht.GetVal<string>("lvupvalue");
                    if (upvalue.IsNullOrEmpty()) continue;
                    // lvupvalue holds '$'-separated entries of the form prefabId%key%value, where
                    // key may carry a type as key,type; e.g. "A%speed,3%x" targets key speed with
                    // type 3.
                    string[] att = upvalue.Split('$');
                    foreach (var item in att)
                    {
                        string[] ss = item.Split('%');
                        string prefabId = ss[0];
                        var key = ss[1];
                        string value = ss[2];
                        string attType = string.Empty;
                        if (key.IndexOf(',') >= 0)
                        {
                            attType = key.Split(',')[1];
                            key = key.Split(',')[0];
                        }
                        // An entry applies only when its prefabId equals this info's id and the
                        // key already exists, so upgrades change existing keys but never add new
                        // ones.
                        if (info.GetVal<string>("id") == prefabId)
                        {
                            if (info.ContainsKey(key))
                            {
                                // Type 3 replaces only the first '|'-separated segment and keeps
                                // the rest: an existing "a|b|c" with value "x" becomes "x|b|c".
                                // Every other type overwrites the whole value.
                                if (attType == "3")
                                {
                                    string arrow = info.GetVal<string>(key);
                                    string[] arrows = arrow.Split('|');
                                    var sb = new StringBuilder();
                                    sb.Append(value);
                                    for (int j = 1; j < arrows.Length; j++)
                                    {
                                        sb.Append("|" + arrows[j]);
                                    }
                                    info[key] = sb.ToString();
                                }
                                else
                                {
                                    info[key] = value;
                                }
                            }
                        }
                    }
                }
            }
            return info;
        }
        catch (Exception e)
        {
            // Any parse error, such as an entry with fewer than three '%' parts, is logged, and
            // the clone is returned with whatever upgrades were applied before the failure.
            Debug.Log(e.ToString() + "\n属性格式错误, skillId:" + skillId + "  lv:" + lv + "\n" + info.ToJson());
            return info;
        }
    }

    public static int GetBigSkillId(int roleId)
    {
        // Returns 0 when configs are not loaded; the bigskill column also defaults to 0 when a
        // role has none.
        if (skillTemplate == null)
        {
            Debug.LogError("未加载配置文件");
            return 0;
        }
        var roleConfig = GamePara.GetRoleTemplate(roleId);
        int configId = roleConfig.GetVal<int>("bigskill", 0);
        return configId;
    }

    public static Hashtable GetSkillMargelv(int skillId, int lv)
    {
        // Returns null when tables are not loaded or the level is missing, except that a missing
        // level 1 throws, so every skill needs a level-1 row.
        if (skillMargeLv == null)
        {
            Debug.LogError("skillMargeLv尚未初始化");
            return null;
        }
        Dictionary<int, Hashtable> temp;
        Hashtable ht;
        if (skillMargeLv.TryGetValue(skillId, out temp) && temp.TryGetValue(lv, out ht))
        {
            return ht;
        }
        else if (lv == 1)
        {
            throw new Exception("技能 " + skillId + " 没有配置升级表");
        }
        return null;
    }

    public static Hashtable GetSkillConfig(int skillId)
    {
        // Logs and returns null both before loading and for an unknown id.
        if (skillTemplate == null || !skillTemplate.ContainsKey(skillId))
        {
            Debug.LogError("未加载配置文件:" + skillId);
            return null;
        }
        return skillTemplate[skillId];
    }

    public static string GetSkillLvAttVal(string[] keyAndVal, int skillId, int skillLv)
    {
        // Returns the second element of the array; fewer than two elements throws
        // IndexOutOfRangeException.
        return keyAndVal[1];
    }

    #endregion

    public static Hashtable GetRoleTemplate(int id)
    {
        if (roleTemplate == null)
        {
            Debug.LogError("roleTemplate尚未初始化");
            return null;
        }
        Hashtable temp;
        // TryGetValue avoids the exception a direct index would throw; an unknown id logs an error
        // and returns null.
        if (roleTemplate.TryGetValue(id, out temp))
        {
            return temp;
        }
        Debug.LogError("roleTemplate不存在:" + id);
        return null;
    }

    // 技能等级配置
    public static int GetSkillCost(int quality)
    {
        // Qualities 1–3 read their own key; anything else, including 0 or values above 4, falls
        // through to skillcost4. There is no null check, so gameConfig must already be loaded.
        if (quality == 1)
        {
            return gameConfig.GetVal<int>("skillcost1");
        }
        else if (quality == 2)
        {
            return gameConfig.GetVal<int>("skillcost2");
        }
        else if (quality == 3)
        {
            return gameConfig.GetVal<int>("skillcost3");
        }
        else
        {
            return gameConfig.GetVal<int>("skillcost4");
        }
    }
    public static int GetSkillAdd(int quality)
    {
        // The catch-all here is the low end: qualities 2–4 have their own key, and anything else,
        // such as 0 or 5, reads skilladd1.
        if (quality == 4)
        {
            return gameConfig.GetVal<int>("skilladd4");
        }
        else if (quality == 3)
        {
            return gameConfig.GetVal<int>("skilladd3");
        }
        else if (quality == 2)
        {
            return gameConfig.GetVal<int>("skilladd2");
        }
        return gameConfig.GetVal<int>("skilladd1");
    }
}
