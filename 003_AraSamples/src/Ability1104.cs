/*
 * Steers an arrow toward the nearest enemy. Execute finds the SkillCreated above the ability,
 * picks a follow target and subscribes FlyNew to the arrow's OnFly, which then moves the arrow
 * each step. FlyNew picks a new target when the current one is missing or reports destroyed. It
 * then turns the velocity toward the target at a rate set by the configured angle, moves and
 * rotates the arrow, and returns the distance flown. MyStop unsubscribes FlyNew.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 溯源轨迹
/// </summary>
public class Ability1104 : AbilityBase
{

    /// <summary>
    /// 最大折返角度
    /// </summary>
    float angle;

    /// <summary>
    /// 所属召唤物
    /// </summary>
    SkillCreated parent;

    SkillArrow arrow;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        // Only the first field is read. It sets the turn rate in FlyNew, roughly degrees per
        // second.
        angle = Convert.ToSingle(arr[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        parent = sa.GetComponentInParent<SkillCreated>();
        if (parent == null)
        {
            Debug.LogError("挂载错误");
            return;
        }


        if (para.target is SkillArrow)
        {
            arrow = (SkillArrow)para.target;
            if (arrow.OnFly != null)
            {
                // An existing handler only causes a log; FlyNew is still added alongside it.
                Debug.LogError("箭矢上重复绑定改变轨迹效果!!!");
            }
            ResetFollowTarget();
            arrow.OnFly += FlyNew;
        }
        else
        {
            Debug.LogError("目标不是箭矢");
            return;
        }

    }

    /// <summary>
    /// Scans for the closest servant that has a harmAble, skipping those named "YP_10004". A
    /// servant 10000 or more units away is never chosen, and null is returned when none qualifies.
    /// </summary>
    private SkillServant GetNearCanHurtServant(Vector3 pos, List<SkillServant> allServant)
    {
        SkillServant rValue = null;
        float min = 10000;
        foreach(var servant in allServant)
        {
            if(servant.harmAble == null || servant.name == "YP_10004")
            {
                continue;
            }
            var dis = Vector3.Distance(servant.transform.position, pos);
            if (dis < min)
            {
                rValue = servant;
                min = dis;
            }
        }
        return rValue;
    }

    /// <summary>
    /// Lets FlyNew query a role or a servant the same way.
    /// </summary>
    interface IFollowTarget
    {
        bool IsDestroy { get; }

        Vector3? Position { get; }
    }
    /// <summary>
    /// Wraps a target with two delegates. A missing destroy delegate reads as not destroyed, and a
    /// missing position delegate yields null.
    /// </summary>
    class FollowData<T> : IFollowTarget
    {
        T target;
        System.Func<T, bool> GetDestroyFunc;
        System.Func<T, Vector3> GetPositionFunc;

        public FollowData(T target, System.Func<T, bool> GetDestroyFunc, System.Func<T, Vector3> GetPositionFunc)
        {
            this.target = target;
            this.GetDestroyFunc = GetDestroyFunc;
            this.GetPositionFunc = GetPositionFunc;
        }

        public bool IsDestroy
        {
            get
            {
                if (GetDestroyFunc != null)
                {
                    return GetDestroyFunc(target);
                }
                return false;
            }
        }

        public Vector3? Position
        {
            get
            {
                if (GetPositionFunc != null)
                {
                    return GetPositionFunc(target);
                }
                return null;
            }
        }
    }

    private IFollowTarget followTarget;
    private void ResetFollowTarget()
    {
        followTarget = null;
        var nearRole = parent.owner.team.otherTeam.GetNearRole(arrow.transform.position);
        var nearServant = GetNearCanHurtServant(arrow.transform.position, parent.owner.team.otherTeam.servants);

        // 10000 means "none found". If both distances keep it, followTarget stays null and the
        // arrow flies straight.
        float roleDis = 10000;
        float servantDis = 10000;
        if (nearRole != null)
        {
            roleDis = Vector3.Distance(nearRole.transform.position, arrow.transform.position);
        }

        if (nearServant != null)
        {
            servantDis = Vector3.Distance(nearServant.transform.position, arrow.transform.position);
        }

        if (roleDis != 10000 || servantDis != 10000)
        {
            // Ties go to the servant, since a role is chosen only when strictly closer.
            if (roleDis < servantDis)
            {
                followTarget = new FollowData<RoleController>(nearRole, (_role) =>
                {
                    // A role counts as gone once its hp slider reaches zero.
                    return _role.hpSlider.value <= 0;
                }, (_role) =>
                {
                    return _role.transform.position;
                });
            }
            else
            {
                followTarget = new FollowData<SkillServant>(nearServant, (_servant) =>
                {
                    // This reads the captured nearServant rather than the lambda argument, which
                    // here is the same object.
                    return nearServant.isDestory;
                }, (_servant) =>
                {
                    return _servant.transform.position;
                });
            }
        }
    }

    #region new

    private float FlyNew(SkillArrow arrow, float deltaTime)
    {
        if(followTarget == null || followTarget.IsDestroy)
        {
            ResetFollowTarget();
        }

        if (followTarget != null)
        {
            if (followTarget.Position.HasValue)
            {
                Vector3 dir = (followTarget.Position.Value - arrow.transform.position).normalized;
                //获取角度差
                float _angle = VectorTool.GetAngle(arrow.nowSpeed, (Vector2)dir);
                //导弹末制导会有最大拐弯角度
                float temp = Mathf.Abs(_angle) / angle;
                if (temp > 0)
                {
                    arrow.nowSpeed = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 0, -_angle), deltaTime / temp) * arrow.nowSpeed;
                }
            }
        }

        // Velocity is integrated after steering, so the turn affects this step's movement.
        Vector3 flyDis = arrow.nowSpeed * deltaTime;

        var nowPos = arrow.transform.position + flyDis;

        arrow.transform.position = nowPos;
        // The arrow is rotated to face along its velocity.
        arrow.transform.rotation = QuaternionTool.SetZ(Quaternion.identity, -VectorTool.GetAngle(Vector3.right, (Vector3)arrow.nowSpeed));

        // The distance flown this step goes back to OnFly's caller.
        return flyDis.magnitude;
    }

    #endregion

    /// <summary>
    /// 数据停止
    /// </summary>
    public override void MyStop()
    {
        base.MyStop();
        if (arrow != null)
        {
            // arrow is null if Execute never got a SkillArrow, so there is no handler to remove.
            arrow.OnFly -= FlyNew;
        }
    }

}
