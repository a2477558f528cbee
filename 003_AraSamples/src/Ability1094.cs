/*
 * Makes the servant an explosion area of width by height. On its first hit it knocks the target
 * role back and damages it, with both falling off linearly with horizontal distance from the
 * centre. MyStart sizes the servant, adds the effect and moves it under the other team's plat.
 * Execute runs MyTask only once, and MyStop stops the effect.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 引爆
/// </summary>
public class Ability1094 : AbilityBase
{
    public float width;
    public float height;
    /// <summary>
    /// 伤害
    /// </summary>
    public float damage;
    /// <summary>
    /// 击退距离
    /// </summary>
    public float backDistance;
    public string effect;

    private FightEffect eff;
    private bool started = false;

    private HarmAble harmAble;
    private SkillServant skillServant;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        //数据配置时使用|，注意：不要再内部使用此符号
        string[] tempSplit = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[] { '|' });

        width = System.Convert.ToSingle(tempSplit[0]);
        height = System.Convert.ToSingle(tempSplit[1]);
        damage = System.Convert.ToSingle(tempSplit[2]);
        backDistance = System.Convert.ToSingle(tempSplit[3]);
        effect = tempSplit[4];
    }

    public override void MyStart()
    {
        base.MyStart();
        skillServant = sa.GetComponentInParent<SkillServant>();

        if (skillServant != null)
        {
            skillServant.transform.localScale = new Vector2(width, height);
        }
        else
        {
            Debug.LogError("skillServant == null");
        }

        if (!effect.IsNullOrEmpty())//判断为空
        {
            eff = EffectManager.current.CreateEffect(effect, skillServant.transform.position, Quaternion.identity, skillServant.transform);
            // Cancels the parent's uneven scale: with width 4 and height 2 the parent is (4, 2)
            // and the effect gets (1, 2), giving a uniform world scale of 4.
            eff.transform.localScale = new Vector2(1, 1 /height * width);
        }
        //设置它的父类
        skillServant.transform.parent = skillServant.team.otherTeam.plat;
    }

    public override void MyStop()
    {
        base.MyStop();
        if (eff)
        {
            eff.MyStop();
        }

    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (started)
        {
            Debug.LogError("重复启动!"); return;
        }
        started = true;
        RoleController targetRole = para.target.GetComponentInParent<RoleController>();//目标英雄
        if (targetRole == null)
            Debug.Log("错误的目标");
        harmAble = targetRole.harmAble;//不检测


        MyTask(targetRole);

    }


    private void MyTask(RoleController role)
    {
        //位置
        float _disX = skillServant.transform.position.x - role.transform.position.x;
        Debug.Log("间隔：" + _disX);
        // Divides by width and then by 2, so ratio = |dx| / (2 * width): width 4 and |dx| 2 give
        // 0.25, leaving 75% of backDistance and of damage.
        float _disRatio = Mathf.Abs(_disX) / width / 2;//比例
        Debug.Log("比率：" + _disRatio);


        // Frozen roles are not moved but still take the damage below. A dx of 0 or more means the
        // role is left of the servant, and it is pushed further left.
        if (!role.status.IsFrozen())
        {
            //击退量
            float disValue = (1 - _disRatio) * backDistance;

            Debug.Log("击退距离：" + disValue);
            //添加击退
            role.transform.position = role.transform.position.SetX(_disX >= 0 ? (role.transform.position.x - disValue) : (role.transform.position.x + disValue));//添加击退效果
        }
        

        harmAble.Harm((1 - _disRatio) * damage, skillServant);
        Debug.Log("击退伤害值：" + ((1 - _disRatio) * damage));
    }

}
