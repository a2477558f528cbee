/*
 * Adds addTime to the rate of the first Ability1040 found among the targeted servant's SkillAffix
 * children, at most count times per instance. The config is "addTime|count".
 */
using UnityEngine;

/// <summary>
/// 改变技能1040的感应间隔
/// 几次后失效（防止有开关类词条卡漏洞）
/// </summary>
public class Ability1042 : AbilityBase
{
    public float addTime;
    public int count;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        addTime = System.Convert.ToSingle(nubmers[0]);
        count = System.Convert.ToInt32(nubmers[1]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // Once count reaches 0, every later Execute does nothing.
        if (count <= 0)
        {
            return;
        }

        if (para.target is SkillServant)
        {
            var target = (SkillServant)para.target;
            var affix = target.GetComponentsInChildren<SkillAffix>();
            for (int i = 0; i < affix.Length; ++i)
            {
                if (affix[i].ablility is Ability1040)
                {
                    var toChange = (Ability1040)affix[i].ablility;
                    toChange.rate += addTime;
                    // Only the first matching affix is changed.
                    break;
                }
            }
            // Counts down even when no Ability1040 was found; e.g. with a count of 2, the third
            // servant hit is ignored.
            count--;
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
