/*
 * Base component for skill servants, which either expire after a set time or hold hp behind an
 * HpSlider and HarmAble. MyStart reads the info table to place start and loop effects and sounds
 * and to choose the timed or hp path. MyDestroy stops those, reports to SkillServantManager and
 * leaves its team list; GetServantById searches the same lists by the id MyStart stores.
 * Behaviours run as a stack of CzfCoroutine actions in servantActions, where lockAction decides
 * whether a new action preempts the running one or waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;
public class SkillServant : SkillCreated
{
    #region 事件
    /// <summary>
    /// Delegate fields rather than events, so other code can also assign or invoke them directly.
    /// </summary>
    public CzfEvent<float, MonoBehaviour> OnHarm;
    public CzfEvent<Vector3> OnAttack;
    public CzfEvent<MonoBehaviour> OnAddToTarget;

    public event CzfEvent<Hashtable> OnSetSyncFrameDate;
    /// <summary>
    /// Forwards received sync data to subscribers; nothing happens when there are none or ht is
    /// null.
    /// </summary>
    public void SetSyncFrameData(Hashtable ht)
    {
        if (OnSetSyncFrameDate != null && ht != null)
        {
            OnSetSyncFrameDate(ht);
        }
    }

    /// <summary>
    /// Hands over the accumulated table and starts a fresh one, so each entry is returned once; an
    /// empty table yields null.
    /// </summary>
    public Hashtable GetSyncFrameData()
    {
        if (syncFrameData.Count == 0)
        {
            return null;
        }
        var temp = syncFrameData;
        syncFrameData = new Hashtable();
        return temp;
    }

    #endregion 事件
    /// <summary>
    /// 动作事件
    /// </summary>
    public const byte K_Servant_CMDStart = 2;
    /// <summary>
    /// 受伤
    /// </summary>
    public const byte K_Servant_Hit = 3;

    public const byte K_Servant_CMDOver = 4;

    public const byte K_Servant_Click = 5;

    public const byte K_Servant_Control = 6;

    /// <summary>
    /// How a servant was created, sent in its create message
    /// </summary>
    public const int CreateType_Nor = 1;
    public const int CreateType_SPos = 2;
    public const int CreateType_AddToTarget = 3;
    public const int CreateType_Boom = 4;
    public const int CreateType_Rune = 5;
    public const int CreateType_InTeam = 6;

    /// <summary>
    /// Values of type: 0 a timed servant without hp (the first type), 1 a servant with hp, 2 a stage
    /// </summary>
    public static class ServantType
    {
        /// <summary>
        /// Only value named here; 1 and 2 are written as literals by MyStart and stage components.
        /// </summary>
        public const int TYPE_1 = 0;
    }

    [NonSerialized]
    public string myId;
    [NonSerialized]
    public string perfabId;
    [NonSerialized]
    public bool paused;
    [NonSerialized]
    public HarmAble harmAble;
    [NonSerialized]
    public int type;
    [NonSerialized]
    public float maxDuration;
    [NonSerialized]
    public float duration;
    [NonSerialized]
    public FightEffect startEffect;
    [NonSerialized]
    public FightEffect loopEffect;
    AudioSource loopSound;
    public bool lockAction;//动作是否是互斥的，同时只能发动一个动作
    public Hashtable syncFrameData = new Hashtable();

    /// <summary>
    /// Action stack: index 0 is the running action, the others are paused or waiting.
    /// </summary>
    public List<CzfCoroutine> servantActions = new List<CzfCoroutine>();

    #region new
    /// <summary>
    /// Joins role id, prefab id and role.GetIds(perfabId) with '|': role id "7", prefab "a" and
    /// GetIds "2" give "7|a|2".
    /// </summary>
    public static string GetId(RoleController role, SkillServant servant)
    {
        return role.id + "|" + servant.perfabId + "|" + role.GetIds(servant.perfabId);
    }

    /// <summary>
    /// Linear search of teamL's servants, then teamR's, then the teamless
    /// FightController.current.servants, the same lists MyDestroy removes from; returns the first
    /// match or null.
    /// </summary>
    public static SkillServant GetServantById(string id)
    {
        var team = FightController.current.teamL;
        for (int i = 0; i < team.servants.Count; i++)
        {
            if (team.servants[i].myId == id)
            {
                return team.servants[i];
            }
        }
        team = FightController.current.teamR;
        for (int i = 0; i < team.servants.Count; i++)
        {
            if (team.servants[i].myId == id)
            {
                return team.servants[i];
            }
        }
        for (int i = 0; i < FightController.current.servants.Count; i++)
        {
            if (FightController.current.servants[i].myId == id)
            {
                return FightController.current.servants[i];
            }
        }
        return null;
    }

    public override void MyStart(RoleController role)
    {
        MyStart(role, GetId(role, this));
    }

    public void MyStart(RoleController role, string id)
    {
        // A servant with no attackPos attacks from its own transform.
        if (attackPos == null)
        {
            attackPos = transform;
        }
        // The id is stored before base.MyStart runs.
        this.myId = id;
        base.MyStart(role);
        string temp;
        temp = HashtableTool.GetVal<string>(info, "placeeffect");
        // Each info key below is optional; a null or empty value skips that effect or sound.
        if (temp != string.Empty && temp != null)
        {
            startEffect = EffectManager.current.CreateEffect(temp, effectParent.position, effectParent.rotation, effectParent);
        }
        temp = HashtableTool.GetVal<string>(info, "placesound");
        if (temp != string.Empty && temp != null)
        {
            ZSoundTool.instance.PlaySound(temp, ZSoundTool.SoundType.fight);
        }
        temp = HashtableTool.GetVal<string>(info, "loopeffect");
        if (temp != string.Empty && temp != null)
        {
            // Kept in loopEffect so MyDestroy can stop it; the loop sound below is parented to
            // this servant for the same lifetime.
            loopEffect = EffectManager.current.CreateEffect(temp, effectParent.position, effectParent.rotation, effectParent, false);
        }
        temp = HashtableTool.GetVal<string>(info, "loopsound");
        if (temp != string.Empty && temp != null)
        {
            loopSound = ZSoundTool.instance.CreateSoundLoopFight(temp);
            loopSound.transform.SetParent(transform);
        }
        // A positive time makes a timed servant that destroys itself when time runs out; otherwise
        // the servant lives by hp.
        float time = HashtableTool.GetVal<float>(info, "time");
        if (time > 0)
        {
            MonoBehaviourTool.StartCzfTask(this, TimeTask(time));
        }
        else
        {
            int baseCount = 1;
            float hp = HashtableTool.GetVal<float>(info, "hp") * baseCount;
            // Loss per interval is a fraction of hp: hp 200 and lossquantity 0.05 give 10.
            // baseCount is 1, so it changes neither value.
            float diffRate = HashtableTool.GetVal<float>(info, "lossquantity") * baseCount * hp;
            if (GetComponent<Stage>() != null)
            {
                // Stages outside 2v2 fights get half hp, but diffRate was computed from full hp,
                // so hp 200 becomes 100 while the loss stays 10.
                if (HashtableTool.GetVal<string>(FightController.data, "type") != "2v2")
                {
                    hp *= 0.5f;
                }
                type = 2;
            }
            else
            {
                type = 1;
            }
            HpSlider hpSlider = GetComponentInChildren<HpSlider>(true);
            if (hpSlider == null)
            {
                Debug.LogError("血条不能为空" + TrasformTool.GetPath(transform));
            }
            hpSlider.MyStart();
            hpSlider.value = hpSlider.maxValue = hp;
            harmAble = GetComponentInChildren<HarmAble>();
            if (harmAble == null)
            {
                Debug.Log("harmAble==null");
                harmAble = GetComponent<HarmAble>();
            }
            harmAble.Init(hpSlider, this);
            // Hp reaching zero destroys ordinary servants; a stage is not destroyed here.
            harmAble.OnDie += (fromRole) =>
            {
                if (GetComponent<Stage>() == null)
                {
                    MyDestroy(fromRole);
                }
            };
            float dsTime = HashtableTool.GetVal<float>(info, "lossinterval");
            if (dsTime > 0)
            {
                // Arguments map to DiffHpTask's parameters by position: inside it, diffRate holds
                // lossinterval and diffCount holds the loss per interval.
                MonoBehaviourTool.StartCzfTask(this, DiffHpTask(hp, dsTime, diffRate));
            }
        }
    }

    IEnumerator TimeTask(float time)
    {
        // Counts down once per fixed tick: time 3 at deltaTime 0.02 lasts 150 ticks, then
        // MyDestroy runs with the owner as source.
        maxDuration = duration = time;
        while (duration > 0)
        {
            yield return CzfFixedUpdateManager.wait;
            duration -= CzfFixedUpdateManager.deltaTime;
        }
        MyDestroy(owner);
    }
    IEnumerator DiffHpTask(float hp, float diffRate, float diffCount)
    {
        float time = 0;
        // Repeats while interval and loss are positive. Time resets to 0 rather than carrying
        // over, so an interval of 1 at deltaTime 0.02 applies diffCount every 50 ticks, and only
        // when CheckMyControl(owner) passes.
        while (diffRate > 0 && diffCount > 0)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            if (time >= diffRate)
            {
                time = 0;
                if (FightController.current.CheckMyControl(owner))
                {
                    harmAble.DiffHp(diffCount, owner);
                }
            }
        }
    }
    #endregion
    #region 动作管理
    /// <summary>
    /// 添加动作，自动开始，后添加的动作会排到最前面,非独立协程禁止使用!!!
    /// </summary>
    /// <param name="czf"></param>
    public void AddAction(CzfCoroutine czf)
    {
        // A null coroutine is ignored; one without fun is rejected with an exception.
        if (czf == null)
        {
            return;
        }
        if (czf.fun == null)
        {
            throw new Exception("必须用StartCzfTask(this MonoBehaviour self, Func<IEnumerator> enumeratorFunc,string name = null)启动协程");
        }
        // A finished action leaves the stack by itself through RemoveAction.
        czf.OnEnd += (_czf) => { RemoveAction(_czf); };
        // Without lockAction the new action preempts: the current head is paused and the new one
        // goes to index 0, so [A] plus B gives [B, A] with A paused until B ends.
        if (!lockAction)
        {
            if (servantActions.Count > 0)
            {
                CzfFixedUpdateManager.current.PauseTask(servantActions[0]);
            }
            servantActions.Insert(0, czf);
        }
        else
        {
            // With lockAction the new action waits, paused at index 1: [A] plus B gives [A, B],
            // then C gives [A, C, B], and C resumes first when A ends.
            if (servantActions.Count > 0)
            {
                CzfFixedUpdateManager.current.PauseTask(czf);
                servantActions.Insert(1, czf);
            }
            else
            {
                servantActions.Add(czf);
            }
        }
    }
    /// <summary>
    /// 删除指定动作，自动暂停或者开启动作
    /// </summary>
    /// <param name="czf"></param>
    public void RemoveAction(CzfCoroutine czf)
    {
        // Removing the head resumes the new head; removing any other entry just drops it. The
        // coroutine is stopped in both cases, even when it was not in the list.
        if (servantActions.IndexOf(czf) == 0)
        {
            servantActions.RemoveAt(0);
            if (servantActions.Count > 0)
            {
                CzfFixedUpdateManager.current.RestartTask(servantActions[0]);
            }
        }
        else
        {
            servantActions.Remove(czf);
        }
        MonoBehaviourTool.StopCzfTask(this, czf);
    }
    /// <summary>
    /// 停止并清空栈内所有动作
    /// </summary>
    public void RemoveAllAction()
    {
        // Copied first because RemoveAction changes servantActions during the loop.
        var temps = servantActions.ToArray();
        foreach (var czf in temps)
        {
            RemoveAction(czf);
        }
    }
    #endregion
    public override void MyDestroy(RoleController fromRole = null, bool checkDestory = true)
    {
        // Base teardown runs first; everything after it is skipped when no fight controller
        // exists.
        base.MyDestroy(fromRole, checkDestory);
        if (FightController.current == null)
        {
            return;
        }
        RemoveAllAction();
        if (loopSound != null)
        {
            ZSoundTool.instance.StopSoundLoopFight(loopSound);
        }
        if (loopEffect != null)
        {
            loopEffect.MyStop();
        }
        // Notifies the manager with the id and the killer, then plays the destroy effect parented
        // to the fight root so it outlives this servant.
        SkillServantManager.current.ServantDie(myId, fromRole);
        string temp;
        temp = HashtableTool.GetVal<string>(info, "destoryeffect");
        if (temp != string.Empty && temp != null)
        {
            EffectManager.current.CreateEffect(temp, effectParent.position, effectParent.rotation, FightController.current.transform);
        }
        temp = HashtableTool.GetVal<string>(info, "destorysound");
        if (temp != string.Empty && temp != null)
        {
            ZSoundTool.instance.PlaySound(temp, ZSoundTool.SoundType.fight);
        }
        // A teamless servant lives in the controller's own list, the last one GetServantById
        // searches.
        var team = GetTeam();
        if (team != null)
        {
            team.servants.Remove(this);
        }
        else
        {
            FightController.current.servants.Remove(this);
        }
    }

    /// <summary>
    /// Moves to the slot and claims it by setting sPos.servant.
    /// </summary>
    public void AddToPos(ServantPos sPos)
    {
        transform.position = sPos.pos;
        sPos.servant = this;
    }
    /// <summary>
    /// 添加到目标身上
    /// </summary>
    /// <param name="target"></param>
    public void AddToTarget(MonoBehaviour target)
    {
        // A null or destroyed target destroys this servant instead, with the owner as source.
        if (target == null || target.gameObject == null)
        {
            MyDestroy(owner);
            return;
        }
        if (target is RoleController)
        {
            var role = (RoleController)target;
            // A role immune to debuffs rejects a servant whose info tag contains "debuff", such as
            // "debuff_slow", and the servant destroys itself.
            if (role == null || role.status.IsNoDebuff() && HashtableTool.GetVal<string>(info, "tag").IndexOf("debuff") >= 0)
            {
                MyDestroy(owner);
                return;
            }
            // Passing false keeps local values, and the lines after reset them so the servant sits
            // at the buff parent's origin. A target of any other type keeps the current parent but
            // still gets the reset.
            transform.SetParent(role.buffParent, false);
        }
        else if (target is SkillCreated)
        {
            var skill = (SkillCreated)target;
            if (skill == null || skill.status.IsNoDebuff() && HashtableTool.GetVal<string>(info, "tag").IndexOf("debuff") >= 0)
            {
                MyDestroy(owner);
                return;
            }
            transform.SetParent(skill.buffParent, false);
        }
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;
        transform.localScale = new Vector3(1, 1, 1);
        if (OnAddToTarget != null)
        {
            OnAddToTarget(target);
        }
    }

    /// <summary>
    /// Inspector context-menu entry that logs info as JSON.
    /// </summary>
    [UnityEngine.ContextMenu("DebugInfo")]
    void DebugInfo()
    {
        Debug.Log(info.ToJson());
    }
}
