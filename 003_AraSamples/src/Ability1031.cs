/*
 * Keeps the SkillCreated above the event target chasing the nearest opponent. LoadConfig reads
 * speed. Execute runs once per instance and starts MyTask on sa. On each fixed step MyTask skips
 * if the parent is frozen. Otherwise it picks a new target from the owner's otherTeam when the
 * current one is missing or inactive, and moves the parent straight toward it by speed times dt.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class Ability1031 : AbilityBase
{
    /// <summary>
    /// The cached chase target, kept until it is gone or its GameObject is inactive.
    /// </summary>
    private MonoBehaviour roleTarget;
    public float speed;
    private bool started;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        speed = System.Convert.ToSingle(nubmers[0]);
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
        var parent = para.target.GetComponentInParent<SkillCreated>();
        if (parent == null)
        {
            Debug.Log("错误的目标");
        }

        MonoBehaviourTool.StartCzfTask(sa, MyTask(parent));
    }

    private IEnumerator MyTask(SkillCreated parent)
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            var dt = CzfFixedUpdateManager.deltaTime;
            if (parent.status.IsFrozen())
            {
                continue;
            }
            if (roleTarget == null || roleTarget.gameObject == null
                || !roleTarget.gameObject.activeSelf)
            {
                // Looked up only when needed, so the parent keeps chasing one target until that
                // target leaves.
                roleTarget = parent.owner.team.otherTeam.GetNearTarget(parent.transform.position, 1);
            }
            // Direction is rebuilt on every step so the path follows a moving target; e.g. a speed
            // of 4 with dt 0.02 moves 0.08 per step.
            Vector3 dir = (roleTarget.transform.position - parent.transform.position).normalized * speed;
            var disPos = parent.transform.position + dir * dt;
            parent.transform.position = disPos;
        }
    }
}
