/*
 * Client-side cache of the player's server data: user info, formations, roles, merge-skill info
 * and rank lists, each filled by a Flush call and read through getters that throw while still
 * unloaded. Callback-style Flush methods update the cache only on result code 0, while the
 * Flush...2 variants return a CzfYield for coroutines. Refreshing user info recomputes which merge
 * skills the player can currently afford to upgrade, so merge info must already be loaded.
 * PlayerPrefs-backed properties hold local settings and the last login.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ZUserData : MonoBehaviour
{
    public static ZUserData instance;
    public int CurrentFormationId;
    public Hashtable userInfo;
    private List<Hashtable> _formations;
    private List<Hashtable> _roles;
    /// <summary>
    /// Merge-skill entries; FlushCanUpSkillLvInfo reads them and GetUserMargeInfos throws while
    /// this is null.
    /// </summary>
    private List<Hashtable> margeInfo;

    private List<CanUpSkillLVStruct> canUpSkillLVStructList;
    private Dictionary<int, Hashtable> canUpSkillIDToDataDic;

    /// <summary>
    /// Rebuilt on each user refresh; stays null until the first one completes, so
    /// GetCanUpSkillLvInfos may return null.
    /// </summary>
    private HashSet<CanUpSkillLVStruct> canUpSkillLVStructsSet;


    public string matchType;
    public string roomId;
    public List<Hashtable> notices = new List<Hashtable>();
    private Hashtable gameOverDta;
    private List<Hashtable> rankInfos;
    /// <summary>
    /// Time.time of the last successful rank refresh, compared against a 60-second window in
    /// GetRankInfos.
    /// </summary>
    private float lastRankInfoTime;

    public int onLineCount;
    void Awake()
    {
        instance = this;
    }

    public void LoadData(Action<int, object> callback)
    {
        FlushFormations();
        FlushAllRoles();
        // User info is requested only after merge info arrives because FlushCanUpSkillLvInfo calls
        // GetUserMargeInfos, which throws while margeInfo is null.
        FlushMargeInfos(() =>
        {
            FlushUserInfo();

        });
        FlushRankInfos(null);

        // The callback goes to config loading, not to the flush requests above, so it can fire
        // before the player data is cached.
        GamePara.LoadConfigs(KServer.current.manager, callback);
    }

    public int userId
    {
        get { return HashtableTool.GetVal<int>(GetUser(), "id"); }
    }

    public Hashtable GetUser()
    {
        if (userInfo == null) throw new Exception("未获取 user");
        return userInfo;
    }
    public void SetUser(Hashtable user)
    {
        userInfo = user;
        // CurrentFormationId comes from the user's "nowformation" field and is what
        // GetCurrentFormation matches against.
        CurrentFormationId = HashtableTool.GetVal<int>(user, "nowformation");
    }
    public void FlushUserInfo()
    {


        ZServer.instance.CallWithoutMask("GetUser", (arg1, arg2) =>
        {
            // Any nonzero result code leaves the previously cached user info in place.
            if (arg1 == 0)
            {
                userInfo = (Hashtable)arg2;
                SetUser(userInfo);
                FlushCanUpSkillLvInfo();

            }
        });
    }

    public CzfYield FlushUserInfo2()
    {
        var request = ZServer.instance.Invok("GetUser");
        // This variant assigns on completion without checking a result code; the caller yields on
        // the returned CzfYield.
        request.OnComplate += (target, msg) =>
        {
            userInfo = (Hashtable)msg;
            SetUser(userInfo);
            FlushCanUpSkillLvInfo();
        };
        return new CzfYield(request);
    }

    public List<Hashtable> GetFormations()
    {
        if (_formations == null) throw new Exception("未获取 _formations");

        return _formations;
    }

    public Hashtable GetCurrentFormation()
    {
        if (_formations == null) throw new Exception("未获取 _formations");

        foreach (var f in _formations)
        {

            var id = HashtableTool.GetVal<int>(f, "id");
            // Matches the formation's "id" against CurrentFormationId; if none matches, the throw
            // includes the whole list as JSON.
            if (id == instance.CurrentFormationId)
            {
                return f;
            }
        }
        throw new Exception("未找到当前阵容" + instance.CurrentFormationId + HashtableTool.ToJson(_formations));
    }

    public Hashtable GetRoleFormation(int roleId)
    {
        if (_formations == null) throw new Exception("未获取 _formations");

        foreach (var f in _formations)
        {
            // Matches on "roleid" rather than "id", returning the first formation for that role.
            var r = HashtableTool.GetVal<int>(f, "roleid");
            if (r == roleId)
            {
                return f;
            }
        }
        throw new Exception("未找到指定角色阵容:" + roleId + "   " + _formations.ToJson());
    }

    public void FlushFormations()
    {
        ZServer.instance.CallWithoutMask("GetAllFormation", (arg1, arg2) =>
        {
            if (arg1 == 0)
            {
                _formations = HashtableTool.ToList<Hashtable>(arg2);
            }
        });
    }
    public CzfYield FlushFormations2()
    {
        var request = ZServer.instance.Invok("GetAllFormation");
        request.OnComplate += (arg1, arg2) =>
        {
            _formations = HashtableTool.ToList<Hashtable>(arg2);
        };
        return new CzfYield(request);
    }

    public int GetRoleLv(int roleId)
    {
        var role = GetRole(roleId);
        // A role not found yields level 0 instead of throwing, although GetAllRoles still throws
        // if roles were never loaded.
        if (role != null)
        {
            return HashtableTool.GetVal<int>(role, "lv");
        }
        return 0;
    }

    public Hashtable GetRole(int roleId)
    {
        // Linear search by "roleid"; returns null on no match and the first entry when several
        // share an id.
        var roles = GetAllRoles();
        foreach (var r in roles)
        {
            if (HashtableTool.GetVal<int>(r, "roleid") == roleId)
            {
                return r;
            }
        }
        return null;
    }

    public List<Hashtable> GetAllRoles()
    {
        if (_roles == null) throw new Exception("未获取 roles");

        return _roles;
    }

    public void FlushAllRoles()
    {
        ZServer.instance.CallWithoutMask("GetAllRoles", (arg1, arg2) =>
        {
            if (arg1 == 0)
            {
                _roles = HashtableTool.ToList<Hashtable>(arg2);
            }
        });
    }
    public CzfYield FlushAllRoles2()
    {
        var request = ZServer.instance.Invok("GetAllRoles");

        request.OnComplate += (arg1, arg2) =>
        {
            _roles = HashtableTool.ToList<Hashtable>(arg2);
        };
        return new CzfYield(request);
    }

    #region 用户设置
    public string Notic
    {
        set
        {
            PlayerPrefs.SetString("notic", value);
            PlayerPrefs.Save();
        }
        get
        {
            return PlayerPrefs.GetString("notic", string.Empty);
        }
    }
    public bool Music
    {
        get
        {
            // Defaults to on (1) when never set.
            var value = PlayerPrefs.GetInt("music", 1);
            return value == 1;
        }
        set
        {
            PlayerPrefs.SetInt("music", value ? 1 : 0);
            PlayerPrefs.Save();
            // Besides persisting, the setter starts or stops ZSoundTool's music immediately.
            if (value)
            {
                ZSoundTool.instance.music.Play();
            }
            else
            {
                ZSoundTool.instance.music.Stop();
            }
        }
    }

    public bool Sound
    {
        get
        {
            var value = PlayerPrefs.GetInt("sound", 1);
            return value == 1;
        }
        set
        {
            // Only persists the flag; nothing in this setter changes playback.
            PlayerPrefs.SetInt("sound", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool ControlModel
    {
        get
        {
            var user = GetUser();
            // A "control" value of 0 in the user hashtable means true.
            return HashtableTool.GetVal<int>(user, "control") == 0;
        }
        set
        {
            var control = value ? 0 : 1;
            var user = GetUser();
            // Updates the cached user hashtable first, then sends the new value to the server
            // through SetControl.
            user["control"] = control;
            KServer.current.manager.Call("SetControl", control);
        }
    }

    #endregion
    #region 账户相关
    public static string AccountID
    {
        get
        {
            // Stored in PlayerPrefs under "acc_id"; empty string when no login has been saved.
            return PlayerPrefs.GetString("acc_id", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("acc_id", value);
            PlayerPrefs.Save();
        }
    }

    public static void LastLogin(string account, string password)
    {
        // Both values are written to PlayerPrefs through the static setters, each calling Save.
        AccountID = account;
        Password = password;
    }

    public static string Password
    {
        get
        {
            return PlayerPrefs.GetString("acc_pass", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("acc_pass", value);
            PlayerPrefs.Save();
        }
    }

    public static bool IsShowWin1
    {
        get
        {
            // Defaults to true when the "win1_toggle" key is absent.
            return PlayerPrefs.GetInt("win1_toggle", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("win1_toggle", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    #endregion



    /// <summary>
    /// 获取指定融合技能数据
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public Hashtable GetUserMargeInfo(int skillId)
    {
        var infos = GetUserMargeInfos();
        foreach (var i in infos)
        {
            // Returns the first entry whose "skillid" matches, or null; throws only if merge info
            // was never loaded.
            if (HashtableTool.GetVal<int>(i, "skillid") == skillId)
            {
                return i;
            }
        }
        return null;
    }
    /// <summary>
    /// 获取所有融合技能数据
    /// </summary>
    /// <returns></returns>
    public List<Hashtable> GetUserMargeInfos()
    {
        if (margeInfo == null) throw new Exception("未获取 margeInfo");
        return margeInfo;
    }
    public void FlushMargeInfos(Action callback = null)
    {
        ZServer.instance.CallWithoutMask("GetUserMargeInfos", (arg1, arg2) =>
        {
            if (arg1 == 0)
            {
                // The callback runs only on success, so LoadData's chained user refresh is skipped
                // when this request fails.
                margeInfo = HashtableTool.ToList<Hashtable>(arg2);
                if (callback != null) callback();
            }
        });
    }

    public CzfYield FlushMargeInfos2()
    {
        var request = ZServer.instance.Invok("GetUserMargeInfos");
        request.OnComplate += (arg1, arg2) =>
        {
            margeInfo = HashtableTool.ToList<Hashtable>(arg2);
        };
        return new CzfYield(request);
    }
    /// <summary>
    /// 刷新可升级技能数据
    /// </summary>
    void FlushCanUpSkillLvInfo()
    {
        var margeInfo = GetUserMargeInfos();
        var user = GetUser();
        // Both collections are rebuilt from scratch on every call, so stale structs never carry
        // over.
        canUpSkillIDToDataDic = new Dictionary<int, Hashtable>();
        canUpSkillLVStructList = new List<CanUpSkillLVStruct>();
        foreach (var mi in margeInfo)
        {
            var skillID = HashtableTool.GetVal<int>(mi, "skillid");
            var skillConfig = GamePara.GetSkillConfig(skillID);
            var canUpSkillLVStruct = new CanUpSkillLVStruct(skillID, skillConfig);
            canUpSkillLVStructList.Add(canUpSkillLVStruct);
            // If two entries share a skill id, the later one wins in the dictionary while the list
            // still holds one struct per entry.
            canUpSkillIDToDataDic[skillID] = mi;
        }

        canUpSkillLVStructsSet = new HashSet<CanUpSkillLVStruct>();
        // Each struct is freshly built with CanUpLv false, so Update reports a change exactly when
        // the skill is now upgradable and the set ends up holding just those.
        foreach (var csls in canUpSkillLVStructList)
        {
            bool isChange = csls.Update(user, canUpSkillIDToDataDic);
            if (isChange)
            {
                if (csls.CanUpLv)
                {
                    // The set uses reference equality, since CanUpSkillLVStruct does not override
                    // Equals.
                    if (!canUpSkillLVStructsSet.Contains(csls))
                    {
                        canUpSkillLVStructsSet.Add(csls);
                    }
                }
                else
                {
                    if (canUpSkillLVStructsSet.Contains(csls))
                    {
                        canUpSkillLVStructsSet.Remove(csls);
                    }
                }
            }
        }
        // Listeners are notified after the set is rebuilt, whether or not its contents changed.
        if (ZResTool.instance.OnSkillIdListChange != null)
            ZResTool.instance.OnSkillIdListChange();
    }

    public HashSet<CanUpSkillLVStruct> GetCanUpSkillLvInfos()
    {
        return canUpSkillLVStructsSet;
    }



    public void SetGameOverData(Hashtable ht)
    {
        // A null argument throws and leaves the previous game-over data untouched.
        if (ht == null) throw new Exception("未获取" + ht);
        gameOverDta = ht;
    }
    public Hashtable GetGameOverData()
    {
        return gameOverDta;
    }

    /// <summary>
    /// 根据品阶 获取服务器数据库允许升到的最高等级 默认为1阶
    /// </summary>
    /// <returns>The margemax lv.</returns>
    /// <param name="quality">Quality.</param>
    public int GetMargeMaxLv(int quality)
    {
        // Quality 1 allows level 12, 2 allows 9, 3 allows 6; any other value, including 0, falls
        // through to 3.
        if (quality == 1) return 12;
        if (quality == 2) return 9;
        if (quality == 3) return 6;
        return 3;
    }
    public List<Hashtable> GetRankInfos()
    {
        if (rankInfos == null) throw new Exception("未获取 rankInfos");
        // When the last successful refresh is over 60 seconds old this starts a new request but
        // still returns the current list; new data appears on a later call.
        if (Time.time - lastRankInfoTime > 60)
        {
            FlushRankInfos();
        }
        return rankInfos;
    }

    public void FlushRankInfos(Action callback = null)
    {
        ZServer.instance.CallWithoutMask("GetRankInfos", (arg1, arg2) =>
        {
            if (arg1 == 0)
            {
                // The timestamp moves only on success, so a failing refresh is retried on the next
                // GetRankInfos call.
                lastRankInfoTime = Time.time;
                rankInfos = HashtableTool.ToList<Hashtable>(arg2);
                if (callback != null) callback();
            }
        });
    }


    /// <summary>
    /// Per-skill upgrade state; Update reports whether CanUpLv flipped so the caller can keep its
    /// set in sync.
    /// </summary>
    public class CanUpSkillLVStruct
    {
        public CanUpSkillLVStruct(int skillID, Hashtable skillConfig)
        {
            this.skillID = skillID;
            this.skillConfig = skillConfig;
            // The owning role id is read from the skill config once, at construction.
            roleID = HashtableTool.GetVal<int>(skillConfig, "roleid");
        }
        //能否升级
        public bool CanUpLv { get; private set; }
        //当前技能等级
        public int skillLevel { get; private set; }
        //技能id
        public int skillID { get; private set; }
        //主角id
        public int roleID { get; private set; }
        //技能配置数据
        public Hashtable skillConfig { get; private set; }

        //更新是否可升级
        public bool Update(Hashtable userData, Dictionary<int, Hashtable> canUpSkillIDToDataDic)
        {
            bool preState = CanUpLv;
            Hashtable canUpSkillData = null;
            // A skill with no merge entry is treated as level 1 and not upgradable.
            if (canUpSkillIDToDataDic.TryGetValue(skillID, out canUpSkillData))
            {

                skillLevel = HashtableTool.GetVal<int>(canUpSkillData, "skilllv");

                // Looks up the config for the next level; null means no further level exists, so
                // the skill cannot be upgraded.
                var skillMargelv = GamePara.GetSkillMargelv(skillID, skillLevel + 1);

                if (skillMargelv == null)
                {
                    CanUpLv = false;
                }
                else
                {
                    int coin = HashtableTool.GetVal<int>(userData, "coin");
                    int item1 = HashtableTool.GetVal<int>(userData, "di");
                    int item2 = HashtableTool.GetVal<int>(userData, "shui");
                    int item3 = HashtableTool.GetVal<int>(userData, "huo");
                    int item4 = HashtableTool.GetVal<int>(userData, "feng");

                    int costCoin = HashtableTool.GetVal<int>(skillMargelv, "lvupcost");
                    // The coin cost actually used comes from gameConfig key "margeLvUpCost" +
                    // quality + "_" + next level, e.g. quality 2 at level 3 gives
                    // "margeLvUpCost2_4".
                    costCoin = HashtableTool.GetVal<int>(GamePara.gameConfig, "margeLvUpCost" + HashtableTool.GetVal<int>(skillConfig, "quality") + "_" + (skillLevel + 1));

                    string costItems = HashtableTool.GetVal<string>(skillMargelv, "lvpucost2");


                    int cost1, cost2, c3, cost4;

                    // The "|"-separated cost string is read in order into the four resource costs,
                    // compared against "di", "shui", "huo" and "feng" respectively.
                    costItems.Split<int>('|').GetNextElement(out cost1).GetNextElement(out cost2).GetNextElement(out c3).GetNextElement(out cost4);

                    // Every one of the five costs must be covered by the player's holdings; a
                    // single shortfall makes it false.
                    CanUpLv = (costCoin <= coin && cost1 <= item1 && cost2 <= item2 && c3 <= item3 && cost4 <= item4);
                }
            }
            else
            {
                skillLevel = 1;
                CanUpLv = false;
            }
            // True only when the upgradable state differs from before this call.
            return !(preState == CanUpLv);
        }
    }
}
