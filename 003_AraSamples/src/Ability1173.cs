/*
 * Drives a summoned projectile that homes in on the nearest enemy role or damageable servant,
 * deals damage on a hit and then removes itself. MyStart hooks the servant's sync-frame event,
 * creates a trail and starts MyTask. Each fixed tick, MyTask picks a new target through
 * ResetFollowTarget when needed, turns toward it at a capped rate and moves forward, and it
 * destroys the servant when flyTime runs out. Execute applies damage only on the controlling
 * client, then sets key 4 in syncFrameData; other clients read that key in SetSyncFrameData and
 * destroy the servant through DestoryThis. MyStop unhooks the event, stops the task and hands the
 * trail off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 自动追踪场上的飞行物
/// </summary>
public class Ability1173 : AbilityBase
{
    private float flySpeed;

    private float angle;//单位秒下的最大转向角度

    private float hurt;//伤害

    private float flyTime;//飞行持续时间

    private string hitSoundStr = "null";

    private bool checkSelf = false;//是否能追踪自身

    private string trailStr = "null";

    private SkillServant servant;

    private CzfCoroutine coro;//主协程

    private GameObject trailObj;//拖尾

    /// <summary>
    /// Set after a hit on the controlling client; it blocks further damage in Execute and stops
    /// DestoryThis from playing the hit sound a second time.
    /// </summary>
    private bool isDes = false;//是否销毁

    /// <summary>
    /// Null while no enemy is found; MyTask then flies straight along transform.right.
    /// </summary>
    private IFollowTarget followTarget;//跟踪对象

    /// <summary>
    /// 要跟踪的目标物
    /// </summary>
    private interface IFollowTarget
    {
        /// <summary>
        /// 目标物是否被销毁
        /// </summary>
        bool IsDestroy { get; }

        /// <summary>
        /// 获取目标的位置:仅仅通过名字无法区分跟踪主角还是跟踪召唤物
        /// </summary>
        Vector3? Position { get; }
    }

    /// <summary>
    /// 跟踪的数据
    /// </summary>
    private class FollowData<T> : IFollowTarget
    {
        /// <summary>
        /// The target is stored with two delegates so that roles and servants can be followed
        /// through the same IFollowTarget calls; MyTask never touches T directly.
        /// </summary>
        private T target;

        private System.Func<T, bool> GetDestroyFunc;//是否销毁的方法

        private System.Func<T, Vector3> GetPositionFunc;//计算当前所在位置的方法

        public FollowData(T target, System.Func<T, bool> GetDestroyFunc, System.Func<T, Vector3> GetPositionFunc)
        {
            this.target = target;
            this.GetDestroyFunc = GetDestroyFunc;
            this.GetPositionFunc = GetPositionFunc;
        }

        #region IFollowTarget 成员

        public bool IsDestroy
        {
            get
            {
                // With no destroy delegate the target never counts as destroyed, so MyTask keeps
                // following it until flyTime ends.
                if(GetDestroyFunc != null)
                    return GetDestroyFunc(target);
                return false;
            }
        }

        public Vector3? Position
        {
            get
            {
                // Null when no position delegate was given; MyTask then skips turning for that
                // tick but still moves.
                if(GetPositionFunc != null)
                    return GetPositionFunc(target);
                return null;
            }
        }

        #endregion
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // Parameters arrive as one '|'-separated string in a fixed order; each GetNextElement
        // fills the next field, and its second argument is the default value.
        string[] paramArray = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        paramArray.
            GetNextElement(out flySpeed, 10f).
            GetNextElement(out angle, 60f).
            GetNextElement(out hurt, 250f).
            GetNextElement(out flyTime, 10f).
            GetNextElement(out hitSoundStr, "null").
            GetNextElement(out checkSelf, false).
            GetNextElement(out trailStr, "null");
    }

    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            Debug.Log("Ability1173必须挂在在召唤物身上");
            return;
        }
        // Removing the handler before adding it keeps a single subscription if MyStart runs again
        // on the same servant.
        servant.OnSetSyncFrameDate -= SetSyncFrameData;
        servant.OnSetSyncFrameDate += SetSyncFrameData;
        isDes = false;
        // The trail is parented to the servant so it follows the flight; DestorySelf and MyStop
        // detach it again.
        trailObj = EffectManager.current.CreateTrail(trailStr, servant.transform.position, servant.transform.rotation, servant.transform);
        //初始化
        servant.StopCzfTask(coro);
        coro = servant.StartCzfTask(MyTask);
        servant.AddAction(coro);
        coro.OnPause = (c) => 
        {
            Debug.Log("中断");
        };
    }

    private bool IsController
    {
        get
        {
            if(servant != null)
                return FightController.current.CheckMyControl(servant.owner);
            else
                return false;
        }
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // Only the client that controls the owner applies damage; the others wait for the key 4
        // sync. isDes blocks any hit after the first.
        if(servant == null || !IsController || isDes)
            return;
        SkillServant _info;
        // The hit may report the component itself or a child collider, so the parent chain is
        // searched.
        if(para.target is SkillServant)
            _info = para.target as SkillServant;
        else
            _info = para.target.GetComponentInParent<SkillServant>();
        if(_info != null)
        {
            // A servant without harmAble is passed through: the method returns without syncing or
            // ending the flight.
            if(_info.harmAble != null)
            {
                _info.harmAble.Harm(hurt,this.servant.owner);
            }
            else
                return;
        }
        else
        {
            RoleController _role;
            if(para.target is RoleController)
                _role = para.target as RoleController;
            else
                _role = para.target.GetComponentInParent<RoleController>();
            if(_role != null)
            {
                _role.harmAble.Harm(hurt,this.servant.owner);
            }
            else
                return;
        }
        // Order matters: the sync flag is written first, then the trail is detached and the sound
        // played, and only then is isDes set.
        Net_SendCMDOver();
        DestorySelf();
        isDes = true;
    }

    private void SetSyncFrameData(Hashtable ht)
    {
        // Keys are unboxed as byte, so every key in the table must be a boxed byte or the cast
        // throws.
        foreach(byte key in ht.Keys)
        {
            switch(key)
            {
                case 4:
                    Net_ReceiveCMDStart(ht[key]);
                    break;
                default:
                    break;
            }
        }
    }

    #region 网络函数

    private void Net_SendCMDOver()
    {
        // Key 4 with value 1 is the end-of-flight signal that SetSyncFrameData reads on receiving
        // clients.
        servant.syncFrameData[(byte)4] = (int)1;
    }

    private void Net_ReceiveCMDStart(object data)
    {
        // The payload is ignored; the arrival of the key is enough.
        DestoryThis();
    }

    #endregion

    private void DestoryThis()
    {
        // On the client that already played the hit sound in DestorySelf, isDes is true, so the
        // sound plays only once there.
        if(!isDes)
            ZSoundTool.instance.PlaySound(hitSoundStr, ZSoundTool.SoundType.fight);
        servant.MyDestroy(servant.owner);
    }

    private void DestorySelf()
    {
        if(trailObj != null)
        {
            // Reparented with its world position kept, so it no longer hangs under the servant.
            trailObj.transform.SetParent(FightController.current.transform, true);
            FightController.current.StartCoroutine(TrailDestory(trailObj));
            trailObj = null;
        }
        ZSoundTool.instance.PlaySound(hitSoundStr,ZSoundTool.SoundType.fight);
    }

    private IEnumerator MyTask()
    {
        // Read once. The turn and the move below use this value, while nowTime adds the live
        // deltaTime each tick.
        float deltaTime = CzfFixedUpdateManager.deltaTime;
        float nowTime = 0f;
        while(nowTime < flyTime)
        {
            yield return CzfFixedUpdateManager.wait;
            nowTime += CzfFixedUpdateManager.deltaTime;
            //重新计算跟踪目标物
            if(followTarget == null || followTarget.IsDestroy)
            {
                ResetFollowTarget();
            }

            //开始进行转角旋转之类的
            if(followTarget != null)
            {
                if(followTarget.Position.HasValue)
                {
                    //冲目标位置和当前位置计算得出旋转方向
                    Vector3 direction = (followTarget.Position.Value - servant.transform.position).normalized;
                    //计算两个向量的夹角
                    float _angle = VectorTool.GetAngle(servant.transform.right, direction);
                    // _time is how many seconds the whole turn would take at angle degrees per
                    // second, and lerping by deltaTime/_time turns angle*deltaTime degrees this
                    // tick. Example: angle 60, _angle 30 and deltaTime 0.02 give _time 0.5, t 0.04
                    // and a 1.2° turn. When _time is below deltaTime, t goes past 1 and
                    // Quaternion.Lerp clamps it, which finishes the turn.
                    float _time = Mathf.Abs(_angle) / angle;
                    // Zero when the servant already faces the target, so no turn is made.
                    if(_time > 0f)//可以进行方向旋转
                    {
                        //正向旋转
                        servant.transform.right = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0f, 0f, -_angle), deltaTime / _time) * servant.transform.right;
                    }
                }
            }
            //开始计算位移
            Vector3 speedVector = servant.transform.right * flySpeed * deltaTime;
            Vector3 newPos = servant.transform.position + speedVector;
            servant.transform.position = newPos;
            // Rebuilds the rotation from the new right vector so the servant only ever rotates
            // about Z.
            servant.transform.rotation = QuaternionTool.SetZ(Quaternion.identity, -VectorTool.GetAngle(Vector3.right, servant.transform.right));
        }

        // Runs once flyTime has elapsed.
        servant.MyDestroy(servant.owner);
    }

    /// <summary>
    /// 重置跟踪对象:从敌方最近的角色和召唤物中选择
    /// 考虑和主角的距离
    /// </summary>
    private void ResetFollowTarget()
    {
        followTarget = null;
        RoleController nearRole = servant.owner.team.otherTeam.GetNearRole(servant.transform.position);
        SkillServant nearServant = GetNearCanHurtServant(servant.transform.position, servant.owner.team.otherTeam.servants);

        // 10000 marks that nothing was found; if both distances keep it, followTarget stays null.
        float roleDistance = 10000f;//显然是不可能这么大的距离噜
        float servantDistance = 10000f;
        if(nearRole != null)
            roleDistance = Vector3.Distance(nearRole.transform.position, servant.transform.position);
        if(nearServant != null)
            servantDistance = Vector3.Distance(nearServant.transform.position, servant.transform.position);

        if(!(roleDistance == 10000f && servantDistance == 10000f))
        {
            // Ties go to the servant. A role counts as gone once its hp slider reaches 0, and both
            // kinds are aimed at the center of their collider bounds.
            if(roleDistance < servantDistance)
                followTarget = new FollowData<RoleController>(
                    nearRole,
                    _role => _role.hpSlider.value <= 0f,
                    _role => _role.myCollider.coll.bounds.center);
            else
                followTarget = new FollowData<SkillServant>(
                    nearServant,
                    _servant => nearServant.isDestory,
                    _servant => _servant.myCollider.coll.bounds.center);
        }
    }

    /// <summary>
    /// 获取最近的带有血量的召唤物
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="allServant"></param>
    /// <returns></returns>
    private SkillServant GetNearCanHurtServant(Vector3 pos, System.Collections.Generic.List<SkillServant> allServant)
    {
        SkillServant nearTarget = null;
        float sqrNearDistance = 10000f;
        foreach(var servant in allServant)
        {
            if(servant.harmAble == null || servant.name == "YP_10004")//地雷不算
                continue;
            // Unless checkSelf is set, every servant whose name matches this one's is skipped, not
            // only this instance.
            if(checkSelf == false && servant.name == this.servant.name)
                continue;
            float distance = Vector3.Distance(servant.transform.position, pos);
            // Only candidates nearer than 10000 units qualify; among equal distances the first one
            // in the list wins.
            if(distance < sqrNearDistance)
            {
                nearTarget = servant;
                sqrNearDistance = distance;
            }
        }
        return nearTarget;
    }

    public override void MyStop()
    {
        base.MyStop();
        if(servant != null)
        {
            servant.OnSetSyncFrameDate -= SetSyncFrameData;
            servant.StopCzfTask(coro);
            coro = null;
            if(trailObj != null)
            {
                trailObj.transform.SetParent(FightController.current.transform, true);
                FightController.current.StartCoroutine(TrailDestory(trailObj));
                trailObj = null;
            }
        }
    }

    private IEnumerator TrailDestory(GameObject trail)
    {
        // The trail is hidden at once and handed to EffectManager; the coroutine ends in its first
        // step.
        trail.gameObject.SetActive(false);
        EffectManager.current.TrailDestory(trail);
        yield break;
    }
}
