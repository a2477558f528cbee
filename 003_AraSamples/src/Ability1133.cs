/*
 * Pulls enemy roles toward a summoned servant. MyStart finds the parent SkillServant and starts a
 * per-tick coroutine on it. Execute registers each role once and slows it with a 0.4 moveRate
 * entry. The coroutine drops roles that leave the servant's range and drags the rest toward it,
 * and MyStop undoes every slowdown and stops the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1133 : AbilityBase
{
    SkillServant servant;
    RoleController role;

    CzfCoroutine coroutine;
    List<RoleController> roles = new List<RoleController>();


    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if(servant == null || servant.owner == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
        roles.Clear();
        // Any earlier coroutine is stopped first, so a restart cannot leave two pull loops running
        // at once.
        MonoBehaviourTool.StopCzfTask(servant,coroutine);
        coroutine =  MonoBehaviourTool.StartCzfTask(servant, MyAbility());
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if(para.target is RoleController)
        {
            role = (RoleController)para.target;
            if (!roles.Contains(role))
            {
                roles.Add(role);
                role.status.moveRate.Add(0.4f);
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        foreach(var r in roles)
        {
            r.status.moveRate.Remove(0.4f);
        }
        roles.Clear();
        if (servant != null)
        {
            MonoBehaviourTool.StopCzfTask(servant, coroutine);
        }
    }


    IEnumerator MyAbility()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Removing from roles while iterating is offset by i--, so the role that shifts into
            // slot i is not skipped.
            for(int i = 0; i< roles.Count; i++)
            {
                var role = roles[i];
                if (!servant.CheckInRange(role))
                {
                    servant.RemoveCheck(role);
                    roles.Remove(role);
                    role.status.moveRate.Remove(0.4f);
                    i--;
                }
            }

            foreach(var role in roles)
            {
                // The pull speed is one unit per second toward the servant; with a 0.02 s tick a
                // role moves 0.02 units per tick.
                Vector3 normalVec = (servant.transform.position - role.transform.position).normalized * 1f;
                Vector3 posAdd = normalVec * CzfFixedUpdateManager.deltaTime;
                Vector3 targetPos = posAdd + role.transform.position;
                role.transform.position = targetPos;
            }
        }
    }

    
}
