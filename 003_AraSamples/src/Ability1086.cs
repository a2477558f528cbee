/*
 * Periodically destroys servants under a target whose tag contains a configured text. Execute
 * accepts a role or SkillCreated target and restarts MyTask on the holder, so repeated calls never
 * run two loops. Every gapTime seconds the task scans the target's child SkillServants and
 * destroys matches, crediting para.fromRole. MyStop ends the loop.
 */
using System;
using System.Collections;

public class Ability1086 : AbilityBase
{
    private float gapTime;

    private string checkTag;

    private CzfCoroutine task;

    public Ability1086()
    {
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string abilitynumber = HashtableTool.GetVal<string>(config, "abilitynumber", null);
        if (StringTool.IsNullOrEmpty(abilitynumber))
        {
            throw new Exception("Ability1086 配置不能为空 " + HashtableTool.ToJson(config, 0));
        }
        // abilitynumber is 'gapTime|checkTag'; both items are required and gapTime must parse as a
        // float.
        string[] par = abilitynumber.Split(new char[]{'|'});
        if (!float.TryParse(par[0], out this.gapTime))
        {
            throw new Exception("Ability1086 配置格式错误 " + HashtableTool.ToJson(config, 0));
        }
        if (par.Length < 2)
        {
            throw new Exception("Ability1086 配置格式错误 " + HashtableTool.ToJson(config, 0));
        }
        this.checkTag = par[1];
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController || para.target is SkillCreated)
        {
            MonoBehaviourTool.StopCzfTask(this.sa, this.task);
            this.task = MonoBehaviourTool.StartCzfTask(this.sa, this.MyTask(), null);
            return;
        }
        throw new Exception("目标错误" + TrasformTool.GetPath(para.target.transform));
    }

    public override void MyStop()
    {
        base.MyStop();
        MonoBehaviourTool.StopCzfTask(this.sa, this.task);
    }

    private IEnumerator MyTask()
    {
        float time = 0f;
        for (;;)
        {
            SkillServant[] servants = para.target.GetComponentsInChildren<SkillServant>();
            for (int i = 0; i < servants.Length; i++)
            {
                SkillServant servant = servants[i];
                string servantTag = HashtableTool.GetVal<string>(servant.info, "tag", null);
                // Contains is a substring match, so a checkTag of 'ab' also matches the tag
                // 'xaby'.
                if (servantTag.Contains(this.checkTag))
                {
                    servant.MyDestroy(this.para.fromRole, true);
                }
            }
            time = 0f;
            // The first scan happens as soon as the task starts. After that, the do-while waits at
            // least one fixed step and until gapTime has passed, even when gapTime is zero.
            do
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
            }
            while (time < this.gapTime);
        }
    }
}
