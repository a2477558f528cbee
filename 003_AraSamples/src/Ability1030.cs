/*
 * Moves a role or skill object vertically to the height len above the map's leftDown marker, at a
 * speed of len divided by time. Execute accepts only a SkillCreated or RoleController target and
 * runs once per instance. It starts MyTask on the target itself rather than on sa. MyTask lerps
 * the y coordinate on each fixed step and holds still while the target is frozen.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 人物前进类技能
/// </summary>
public class Ability1030 : AbilityBase
{
    public float time;
    public float len;
    private MonoBehaviour tampTarget;
    private bool started;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        time = System.Convert.ToSingle(nubmers[0]);
        len = System.Convert.ToSingle(nubmers[1]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (started)
        {
            Debug.LogError("重复启动!");
            return;
        }
        started = true;
        // The empty branches only check the type; any other target throws below.
        if(para.target is SkillCreated)
        {

        }
        else if (para.target is RoleController)
        {

        }
        else
        {
            throw new System.Exception("错误的目标");
        }

        tampTarget = para.target;
        MonoBehaviourTool.StartCzfTask(tampTarget, MyTask());
    }

    private IEnumerator MyTask()
    {
        // e.g. a len of 6 and a time of 2 give 3 units per second.
        var speed = len / time;

        var y0 = tampTarget.transform.position.y;
        // The goal height is absolute: it is len above the leftDown y, not len above the starting
        // point.
        var y1 = FightMap.current.leftDown.transform.position.y + len;

        // The duration covers only the remaining distance; e.g. y0 = 1, a leftDown y of 0, a len
        // of 6 and a speed of 3 give cost = 5 / 3 ≈ 1.67 seconds.
        var cost = (y1 - y0) / speed;
        var t = 0f;
        while (t <= cost)
        {
            yield return CzfFixedUpdateManager.wait;
            if (tampTarget is RoleController)
            {
                var role0 = (RoleController)tampTarget;
                if (role0.status.IsFrozen())
                {
                    // A frozen step does not advance t, so the move later resumes from the same
                    // point on its path.
                    continue;
                }
                t += CzfFixedUpdateManager.deltaTime;
                tampTarget.transform.position = tampTarget.transform.position.SetY(Mathf.Lerp(y0, y1, t / cost));
            }
            else if (tampTarget is SkillCreated)
            {
                var crtTarget = (SkillCreated)tampTarget;
                if (crtTarget.status.IsFrozen())
                {
                    continue;
                }
                t += CzfFixedUpdateManager.deltaTime;
                tampTarget.transform.position = tampTarget.transform.position.SetY(Mathf.Lerp(y0, y1, t / cost));
            }
            else
            {
                throw new System.Exception("目标错误 ");
            }
        }
    }
}
