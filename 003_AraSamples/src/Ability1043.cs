/*
 * Wears down an arrow that the SkillCreated above sa meets. Execute finds the SkillArrow from the
 * event target and calls HitDiff(sharp) on it. When immDestory is set, an arrow whose "durable"
 * value in arrow.info is below sharp is destroyed outright instead. The config is "sharp" plus a
 * second field for immDestory.
 */
using UnityEngine;
/// <summary>
/// 护罩会消耗
/// 假如损耗超过值上限直接销毁
/// </summary>
public class Ability1043 : AbilityBase
{
    public float sharp;
    private bool immDestory;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        sharp = System.Convert.ToSingle(nubmers[0]);
        // Read through GetArrayElement with false passed as the fallback value.
        immDestory = nubmers.GetArrayElement(1, false);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        var skill = sa.GetComponentInParent<SkillCreated>();
        if (skill == null)
        {
            Debug.Log("Ability1043挂载目标错误");
            return;
        }
        SkillArrow arrow = null;

        // The target may be the arrow itself or an object below it.
        if (para.target is SkillArrow)
        {
            arrow = para.target as SkillArrow;
        }
        else
        {
            arrow = para.target.GetComponentInParent<SkillArrow>();
        }

        if (arrow != null)
        {
            if (immDestory)
            {
                // Reads durable with 0 as the default argument; e.g. a durable of 3 with a sharp
                // of 5 destroys the arrow, while a durable of 8 calls HitDiff(5).
                if (HashtableTool.GetVal<float>(arrow.info, "durable", 0f) < sharp)
                {
                    arrow.MyDestroy(arrow.owner, true);
                }
                else
                {
                    arrow.HitDiff(sharp);
                }
            }
            else
            {
                arrow.HitDiff(sharp);
            }
        }

        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
