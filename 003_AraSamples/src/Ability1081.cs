/*
 * Boosts the other arrows of a volley. When Execute fires on an arrow that belongs to a group,
 * every other arrow in arrowsGroup has its 'harm' info value multiplied by 1 + harmAddRate.
 * MyStart must find the parent SkillArrow first, and it throws when there is none.
 */
using System;
using System.Collections;

public class Ability1081 : AbilityBase
{
    private float harmAddRate;

    private SkillArrow arrow;

    public Ability1081()
    {
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (this.arrow.arrowsGroup != null)
        {
            foreach (SkillArrow SkillArrow in this.arrow.arrowsGroup)
            {
                if (SkillArrow != this.arrow)
                {
                    // A missing harm value reads as 0 and so stays 0. For example, harm 10 with
                    // rate 0.2 becomes 12, and each repeated Execute compounds the boost again.
                    SkillArrow.info["harm"] = HashtableTool.GetVal<float>(SkillArrow.info, "harm", 0f) * (1f + this.harmAddRate);
                }
            }
        }
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string abilitynumber = HashtableTool.GetVal<string>(config, "abilitynumber", null);
        if (StringTool.IsNullOrEmpty(abilitynumber))
        {
            throw new Exception("abilitynumber 字段不能为空," + HashtableTool.ToJson(config, 0));
        }
        string[] par = abilitynumber.Split(new char[]{'|'});
        if (!float.TryParse(par[0], out this.harmAddRate))
        {
            throw new Exception("abilitynumber 格式错误,第0项不能转换为float " + HashtableTool.ToJson(config, 0));
        }
    }

    public override void MyStart()
    {
        base.MyStart();
        this.arrow = this.sa.GetComponentInParent<SkillArrow>();
        if (this.arrow == null)
        {
            throw new Exception("XG_1080只能挂载到箭矢上, " + TrasformTool.GetPath(this.sa.transform));
        }
    }
}
