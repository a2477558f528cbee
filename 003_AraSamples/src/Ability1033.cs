/*
 * On start, turns on pierce for the SkillArrow above sa. If there is no arrow, it logs an error
 * with the object's path unless a SkillAffixManager sits above sa instead.
 */
using UnityEngine;

/// <summary>
/// 穿透
/// </summary>
public class Ability1033 : AbilityBase
{

    public override void MyStart()
    {
        base.MyStart();
        var skillArrow = sa.GetComponentInParent<SkillArrow>();
        if (skillArrow == null)
        {
            var affix = sa.GetComponentInParent<SkillAffixManager>();
            if (affix == null)
            {
                Debug.LogError("Ability1033 只能挂载在箭矢上" + sa.transform.GetPath());
            }
        }
        else
        {
            skillArrow.pierce = true;
        }
    }
}
