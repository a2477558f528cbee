/*
 * Keeps each enemy role it is given tethered to the servant. On every fixed tick, a role that is
 * not jumping is pulled horizontally toward the servant, and its moveRate entry is reset from its
 * horizontal distance. A jumping role below the servant cannot drop more than range below it and
 * is then swung around it. LoadConfig resolves the servant, MyStart starts the Move loop on it,
 * Execute registers roles, and MyStop stops the loop and removes the rate entries and effects.
 * LoadConfig must run before MyStart, because Move needs servant.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//拉扯敌人
public class Ability1091 : AbilityBase
{
    public float range;//拉扯距离
    public float backSpeedPower;//拉扯速度比例
    public float swingAngle;//后荡角度
    public string pullEffect;//后拉特效
    SkillServant servant;
    CzfCoroutine move;

    List<RoleController> roles = new List<RoleController>();//存储角色的列表
    List<StickyEffect> rolesEffect = new List<StickyEffect>();//存储角色特效的列表，与角色的顺序相同
    /// <summary>
    /// Holds the exact value this ability currently has in the role's moveRate list, so Move and
    /// MyStop can remove that same entry before adding another.
    /// </summary>
    Dictionary<RoleController, float> roleSpeed = new Dictionary<RoleController, float>();//角色原始移动速度（用于摆荡状态还原）
    Dictionary<RoleController, bool> heroDrop = new Dictionary<RoleController, bool>();//单个英雄是否开始掉落了（开始摆荡）
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="config"></param>
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        //数据配置时使用|，注意：不要再内部使用此符号
        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        // The abilitynumber string needs at least four |-separated parts: range, pull speed
        // factor, swing angle in degrees and effect name.
        range = System.Convert.ToSingle(tempSplit[0]);
        backSpeedPower = System.Convert.ToSingle(tempSplit[1]);
        swingAngle = System.Convert.ToSingle(tempSplit[2]);
        pullEffect = tempSplit[3];
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null || servant.owner == null)
        {
            Debug.LogError("挂载错误"); return;
        }
    }

    /// <summary>
    /// 技能添加时的回调
    /// </summary>
    public override void MyStart()
    {
        base.MyStart();
        move = servant.StartCzfTask(Move());

    }
    /// <summary>
    /// 技能启动时候的回调
    /// </summary>
    /// <param name="para"></param>
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        MonoBehaviour mono = para.target;
        if (mono is RoleController)
        {
            RoleController role = (RoleController)mono;
            //每添加一个单位时，都对应添加移动速度，挂点特效
            if (!roles.Contains(role))
            {
                roles.Add(role);//加入到被拉列表
                // Starts at 1, the same value just added to moveRate, so the first Move tick can
                // find and remove it.
                roleSpeed.Add(role, 1);//加入到原始移速列表
                role.status.moveRate.Add(1);//减少移动速度
                role.status.jumpRate.Add(1);//减少跳跃速度
                heroDrop.Add(role, false);//摆荡状态标识(是否开始掉落)
                FightEffect effect = null;
                if (!pullEffect.IsNullOrEmpty())
                {
                    effect = EffectManager.current.CreateEffect(pullEffect, servant.transform.position, Quaternion.identity, FightController.current.transform);
                    if (effect == null)
                    {
                        Debug.LogError("特效：" + pullEffect + "== null");
                    }
                }
                StickyEffect stickECom = effect != null ? effect.GetComponent<StickyEffect>() : null;
                if (effect != null && stickECom == null)
                {
                    throw new System.Exception("StickyEffect == null");
                }
                if (stickECom != null)
                {
                    stickECom.Init(servant.transform, role.transform, false, false);
                    rolesEffect.Add(stickECom);
                }
            }
        }
    }

    IEnumerator Move()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;

            for (int i = 0; i < roles.Count; i++)
            {
                RoleController role = roles[i];

                if (!role.roleTrans.blnJumping)
                {
                    if (!role.death && !role.status.IsFrozen())
                    {
                        // Lerp with factor deltaTime * backSpeedPower moves the role a fixed
                        // fraction of the remaining gap each tick. With deltaTime 0.02 and
                        // backSpeedPower 5 the factor is 0.1, so a 10-unit gap shrinks to 9, then
                        // 8.1. Dead or frozen roles are not moved, but their rate is still
                        // updated.
                        role.transform.position =
                       role.transform.position.SetX(Mathf.Lerp(role.transform.position.x, servant.transform.position.x, CzfFixedUpdateManager.deltaTime * backSpeedPower));
                    }
                    //更改移速
                    float distance = GetDistance(role, true);
                    float realSpeed = roleSpeed[role];
                    // The rate falls linearly with horizontal distance and is clamped to 0..1:
                    // with range 4, distance 1 gives 0.75 and distance 5 gives 0. Removing the old
                    // value before adding the new one keeps one entry per role from this ability.
                    float newSpeed = 1 - distance / range;
                    newSpeed = Mathf.Clamp01(newSpeed);
                    roleSpeed[role] = newSpeed;
                    role.status.moveRate.Remove(realSpeed);
                    role.status.moveRate.Add(newSpeed);
                }
                else
                {
                    // Jumping roles are handled only while below the servant; a jumping role at or
                    // above it is left alone this tick.
                    if (role.transform.position.y < servant.transform.position.y)
                    {
                        if (!heroDrop[role])//还未下落
                        {
                            // Uses distance in both axes here, unlike the horizontal-only
                            // GetDistance above, and pulls only while the role is at least range
                            // away.
                            if (Vector3.Distance(role.transform.position, servant.transform.position) >= range)
                            {
                                role.transform.position =
                                   role.transform.position.SetX(Mathf.Lerp(role.transform.position.x, servant.transform.position.x, CzfFixedUpdateManager.deltaTime * backSpeedPower));
                            }

                            // Caps the drop at range below the servant and marks the role as
                            // hanging, which switches it to the swing branch on the next tick.
                            if (role.transform.position.y < servant.transform.position.y - range)
                            {
                                role.transform.position = role.transform.position.SetY(servant.transform.position.y - range);
                                heroDrop[role] = true;
                            }
                        }
                        else
                        //已下落
                        {
                            if (role.moveType != 0 && !role.death && !role.status.IsFrozen())
                            {
                                // Angle between straight down and the offset from servant to role,
                                // from 0 to 180 degrees on either side; only x and y take part.
                                float angle = Vector2.Angle(Vector2.down, role.transform.position - servant.transform.position);
                                if (angle < swingAngle)
                                {
                                    // Moves the role 2 degrees per tick around the servant, one
                                    // way for moveType 1 and the other way for any other non-zero
                                    // value. Rotation is then reset because RotateAround also
                                    // turns the object.
                                    role.transform.RotateAround(servant.transform.position, role.moveType == 1 ? servant.transform.forward : -servant.transform.forward, 2);
                                    role.transform.rotation = Quaternion.identity;//保持角色原旋转
                                }
                                // Cleared whenever moveType is non-zero and the role is alive and
                                // unfrozen, even when the angle was past swingAngle, so the role
                                // returns to the drop branch; with moveType 0 the flag stays set.
                                heroDrop[role] = false;//结束当前的下落
                            }
                        }
                    }
                }

            }
        }
    }
    /// <summary>
    /// 得到距离
    /// </summary>
    /// <param name="role"></param>
    /// <param name="isX"></param>
    /// <returns></returns>
    private float GetDistance(RoleController role, bool isX)
    {
        if (isX)
        {
            return Mathf.Abs(role.transform.position.x - servant.transform.position.x);
        }
        else
        {
            return Mathf.Abs(role.transform.position.y - servant.transform.position.y);
        }
    }

    /// <summary>
    /// 技能结束时的回调
    /// </summary>
    public override void MyStop()
    {
        base.MyStop();
        servant.StopCzfTask(move);
        foreach (var role in roles)
        {
            // Removes the value last stored for this role, which matches the entry in moveRate
            // after any Move updates.
            role.status.moveRate.Remove(roleSpeed[role]);//恢复角色速度
            role.status.jumpRate.Remove(1);//恢复跳跃速度
        }
        for (int i = 0; i < rolesEffect.Count; i++)
        {
            rolesEffect[i].MyDestory();
        }
        rolesEffect.Clear();
        roleSpeed.Clear();
        heroDrop.Clear();
        roles.Clear();
    }
}
