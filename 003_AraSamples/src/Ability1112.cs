/*
 * Moves a role or a skill object along x by len over time seconds, counting only the time it is
 * not frozen. Execute checks the target type and starts MyTask on the target itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 变小向后移动
/// </summary>
public class Ability1112 : AbilityBase
{
    public float time;
    public float len;
    MonoBehaviour tampTarget;
    private bool started;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        time = System.Convert.ToSingle(nums[0]);
        len = System.Convert.ToSingle(nums[1]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // Each instance runs only once, and any later Execute only logs.
        if (started)
        {
            Debug.LogError("重复启动!");
            return;
        }
        started = true;
        // Only SkillCreated and RoleController targets are accepted. Anything else throws.
        if (para.target is SkillCreated)
        {
            
        }
        else if (para.target is RoleController)
        {
            
        }
        else
        {
            throw new System.Exception("错误的目标");
        }

        tampTarget = para.target as  MonoBehaviour;

        tampTarget.StartCzfTask(MyTask());
    }

    IEnumerator MyTask()
    {
        // cost works out to time whenever len is non-zero. For example, len = 3 and time = 1.5
        // move the target from x0 to x0 + 3 over 1.5 unfrozen seconds. A negative len moves it
        // left.
        float speed = len / time;
        float x0 = tampTarget.transform.position.x;
       
        float x1 = x0+len;
      
        float cost = (x1 - x0)/ speed;
        float t = 0;
        // t only advances while the target is unfrozen, so a freeze pauses the slide instead of
        // skipping part of it. Each step writes x from the Lerp, which replaces any other
        // horizontal movement made during the slide.
        while (t <= cost)
        {
            yield return CzfFixedUpdateManager.wait;
            if (tampTarget is RoleController)
            {
                RoleController role = tampTarget as RoleController;
                if (!role.status.IsFrozen())
                {
                    t+=CzfFixedUpdateManager.deltaTime;
                    tampTarget.transform.position = VectorTool.SetX(tampTarget.transform.position,Mathf.Lerp(x0, x1, t / cost));
                }
            }
            else if (tampTarget is SkillCreated)
            {
                SkillCreated sc = tampTarget as SkillCreated;
                if (!sc.status.IsFrozen())
                {
                    t+=CzfFixedUpdateManager.deltaTime;
                    tampTarget.transform.position = VectorTool.SetX(tampTarget.transform.position,Mathf.Lerp(x0, x1, t / cost));
                }
            }
            else
            {
                throw  new System.Exception("目标错误 ");
            }
          
        }
    }


}
