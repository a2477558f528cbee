/*
 * Subscribes to the target role's OnHarm. Any harm notification destroys the enclosing
 * SkillServant, passing the role in. MyStop removes the subscription.
 */
using UnityEngine;

/// <summary>
/// 脱变，免疫所有伤害
/// </summary>
public class Ability1121 : AbilityBase
{
    private RoleController role;
    private SkillServant servant;
    
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);

        
        if (para.target is RoleController)
        {
            servant = sa.GetComponentInParent<SkillServant>();
            role = para.target as RoleController;

            // Removing the handler before adding it keeps MyHarm subscribed only once.
            role.OnHarm -= MyHarm;
            role.OnHarm += MyHarm;
        }
        else
        {
            Debug.LogError("目标错误:" + (para.target.name));
        }

    }

    /// <summary>
    /// The amount and source are ignored, so any harm at all ends the servant.
    /// </summary>
    public void MyHarm(float num, MonoBehaviour temp)
    {
        servant.MyDestroy(role);
    }

    /// <summary>
    /// 脚本被删除时
    /// </summary>
    public override void MyStop()
    {
        base.MyStop();
        if (role!=null)
        {
            role.OnHarm -= MyHarm;
        }
    }
}
