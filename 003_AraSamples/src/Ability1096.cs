/*
 * Handles a projectile servant hitting something. Execute ignores hits with no HarmAble or on its
 * own team and passes the hit object's owner to MyTask. MyTask damages it, spawns a hit effect and
 * spends penetration by the target's hardness. PenetrationDiff destroys the projectile once
 * penetration reaches zero, and otherwise shrinks harmWall, so damage to walls decays with each
 * pass.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 箭矢/子弹
/// </summary>
public class Ability1096 : AbilityBase
{
    /// <summary>
    /// 攻击距离
    /// </summary>
    public float penetration;
    /// <summary>
    /// 攻击墙伤害
    /// </summary>
    public float harmWall;
    /// <summary>
    /// 攻击英雄伤害
    /// </summary>
    public float harmRole;
    /// <summary>
    /// 衰减
    /// </summary>
    public float harmdiff;
    /// <summary>
    /// 碰到墙特效
    /// </summary>
    public string harmWallEffect;
    /// <summary>
    /// 碰到人特效
    /// </summary>
    public string harmRoleEffect;
    /// <summary>
    /// 击中英雄飞行物的移除
    /// </summary>
    public bool triggerHeroDestroy;

    //施法者，碰撞到的目标
    RoleController owner;
    SkillServant skillServant;

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="config"></param>
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);

        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });
        penetration = System.Convert.ToSingle(tempSplit[0]);
        harmWall = System.Convert.ToSingle(tempSplit[1]);
        harmRole = System.Convert.ToSingle(tempSplit[2]);
        harmdiff = System.Convert.ToSingle(tempSplit[3]);
        harmWallEffect = tempSplit[4];
        harmRoleEffect = tempSplit[5];
        // Only the exact string "1" enables destroying the projectile on a hero hit.
        triggerHeroDestroy = tempSplit[6] == "1" ? true : false;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public override void MyStart()
    {
        base.MyStart();
        skillServant = sa.GetComponentInParent<SkillServant>();
        if (skillServant == null || skillServant.owner == null)
        {
            Debug.LogError("挂载错误"); return;
        }
        owner = skillServant.owner;
    }
    /// <summary>
    /// 启动
    /// </summary>
    /// <param name="para"></param>
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        HarmAble target = para.target.GetComponent<HarmAble>();//命中目标

        if (target != null && target.GetTeam() != owner.team)
        {
            if (target.owner is SkillCreated)
            {
                SkillCreated skillCreated = (SkillCreated)target.owner;
                MyTask(skillCreated);//销毁移动状态
            }
            else if (target.owner is RoleController)
            {
                RoleController role = (RoleController)target.owner;
                MyTask(role);//销毁移动状态
            }
            else
            {
                Debug.Log(para.target);
                throw new System.Exception("错误的目标");
            }
        }
    }
    /// <summary>
    /// 任务执行
    /// </summary>
    /// <param name="target"></param>
    private void MyTask(MonoBehaviour target)
    {
        //销毁
        if (!skillServant)
            return;

        float hardness = 10;

        HarmAble harmAble;
        if (target is RoleController)
        {
            // A hero hit costs 9999 penetration when triggerHeroDestroy is set, which ends the
            // projectile unless penetration exceeds that, and 0 otherwise, letting it pass
            // through.
            hardness = triggerHeroDestroy ? 9999 : 0;
            RoleController role = (RoleController)target;
            harmAble = role.harmAble;
            harmAble.Harm(harmRole * owner.status.GetHarmRate(), skillServant);
            bornHarmEffect(harmRoleEffect, harmAble);
            PenetrationDiff(hardness);

        }
        else if (target is SkillServant)
        {

            SkillServant wall = (SkillServant)target;//对方物体
            // Hardness is read from the servant's info table and defaults to 0, so an object
            // without it costs no penetration.
            hardness = HashtableTool.GetVal<float>(wall.info, "hardness", 0);//获取对方物体硬度

            harmAble = wall.harmAble;
            // Penetration is spent before damage, so a type 2 hit that does not end the projectile
            // already uses the decayed harmWall: harmWall 100 with harmdiff 0.8 deals 80 on the
            // first wall hit.
            PenetrationDiff(hardness);
            // Type 2 servants take harmWall and show the wall effect; other types take harmRole
            // with no effect.
            if (wall.type != 2)
            {
                harmAble.Harm(harmRole * owner.status.GetHarmRate(), skillServant);
            }
            else
            {
                harmAble.Harm(harmWall * owner.status.GetHarmRate(), skillServant);
                bornHarmEffect(harmWallEffect, harmAble);
            }
        }
        else
        {
            throw new System.Exception("命中未知物品:" + target.transform.GetPath());
        }

    }

    /// <summary>
    /// 发生对应特效
    /// </summary>
    /// <param name="effectName"></param>
    /// <param name="parent"></param>
    private void bornHarmEffect(string effectName, HarmAble parent)
    {
        if (!effectName.IsNullOrEmpty())
        {
            EffectManager.current.CreateEffect(effectName, parent.transform.position, Quaternion.identity, parent.transform, true);
        }
    }
    /// <summary>
    /// 减穿透 和 计量回合
    /// </summary>
    public void PenetrationDiff(float hardness)
    {
        // With penetration 25 and hardness 10 per hit it drops to 15, then 5, and the third hit
        // takes it to -5 and destroys the projectile.
        penetration -= hardness;
        if (penetration <= 0)
        {
            skillServant.MyDestroy(skillServant.owner, true);
        }
        else
        {
            harmWall *= harmdiff;
        }
    }
}
