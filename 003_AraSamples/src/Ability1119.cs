/*
 * Adds cdRate to the skillCdsRate of each role it executes on and remembers those roles. MyPause
 * takes the entries back out, and MyRestart puts them back. The enable flag keeps the additions
 * and removals paired, so repeated pause or restart calls do nothing. MyStop removes them through
 * MyPause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能冷却加速
/// </summary>
public class Ability1119 : AbilityBase
{
    public float cdRate;

    bool enable = true;
    
    List<RoleController> roles=new List<RoleController>();
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        cdRate = System.Convert.ToSingle(nums[0]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // Searches from the target up through its parents for a RoleController.
        RoleController r= ((MonoBehaviour)para.target).GetComponentInParent<RoleController>();
        if (r!=null)
        {
            if (enable)
            {
                r.status.skillCdsRate.Add(cdRate);
            }
            // The role is recorded even while disabled, so MyRestart can add its entry later.
            // Executing twice on one role records it twice and adds two entries.
            roles.Add(r);
        }
        else
        {
            Debug.LogError("目标错误:"+(((MonoBehaviour)para.target).gameObject.name));
        }
    }

    public override void MyPause()
    {
        if (!enable) return;
        enable = false;
        if (roles!=null)
        {
            for (int i = 0; i < roles.Count; i++)
            {
                RoleController r = roles[i];
                r.status.skillCdsRate.Remove(cdRate);
            }
        }
       
    }

    public override void MyRestart()
    {
        if (enable) return;
        enable = true;
        base.MyRestart();
        
        if (roles!=null )
        {
            for (int i = 0; i < roles.Count; i++)
            {
                RoleController r = roles[i];
                r.status.skillCdsRate.Add(cdRate);
            }
        }
       
    }

    public override void MyStop()
    {
        base.MyStop();
        // If the ability is already paused, this removes nothing, because its entries are already
        // gone.
        MyPause();
        
    }
}
