/*
 * Makes the servant above sa attack on a timer: every rate seconds, the owning role casts skillId
 * from its arrowPos toward the servant's attackPos. LoadConfig reads "rate|skillId|shake". Execute
 * finds the servant and role and starts AutoAttack on sa. AutoAttack is an endless fixed-step loop
 * that ends once the role is gone, dead or its collider is unused. Ability1042 changes rate while
 * this loop runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 间隔触发一些技能
/// </summary>
public class Ability1040 : AbilityBase
{
    public float rate;
    public int skillId;
    public float shake;
    private SkillServant servant;
    private RoleController role;

    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        var nubmers = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = System.Convert.ToSingle(nubmers[0]);
        skillId = System.Convert.ToInt32(nubmers[1]);
        shake = System.Convert.ToSingle(nubmers[2]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
        role = servant.owner;
        MonoBehaviourTool.StartCzfTask(sa, AutoAttack());
    }

    private IEnumerator AutoAttack()
    {
        var t = 0f;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            t += CzfFixedUpdateManager.deltaTime;
            // rate is read on every step, so a change from Ability1042 applies at the next check.
            if (t >= rate)
            {
                if (role == null || role.gameObject == null || role.death || !role.myCollider.used)
                {//释放者消失后，则停止
                    yield break;
                }
                // The timer resets before the pause check, so a paused servant skips that shot and
                // waits a full rate again.
                t = 0f;
                if (servant.paused)
                {
                    continue;//暂停情况下，点还是会更换
                }
                // Vertical jitter within ±shake; e.g. a fire of 0.8 shifts the target up 0.8 and
                // the arrow start up 0.2.
                var fire = FightController.Rand(-shake, shake);
                var targetPos = (Vector2)servant.attackPos.position + new Vector2(0, fire);
                var arrowPos = (Vector2)role.arrowPos.position + new Vector2(0, fire / 4);
                role.Attack(skillId, targetPos, false, arrowPos, role.transform.position, servant.charge, servant.skillId);
            }
        }
    }
}
