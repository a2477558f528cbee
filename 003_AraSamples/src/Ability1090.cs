/*
 * Slows a role to a stop and then freezes it, driven by a task on the parent SkillServant. Over
 * beforeFrozentime seconds, MyTask lowers the role's moveRate entry step by step from 1 to below
 * 0. It then holds moveRate 0 and a frozen flag for allfrozentime seconds before removing both.
 * effectApplied and tempSpeed tell MyStop which entries are still present, so it can remove them
 * if the ability stops early.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ability1090 : AbilityBase
{
    private SkillServant servant;

    private RoleController role;

    private CzfCoroutine cor;

    private float tempSpeed;

    private float frozentimer;

    private bool effectApplied;

    public float beforeFrozentime;

    public float allfrozentime;

    public Ability1090()
    {
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] par = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[]{'|'});
        this.beforeFrozentime = Convert.ToSingle(par[0]);
        this.allfrozentime = Convert.ToSingle(par[1]);
    }

    public override void MyStart()
    {
        base.MyStart();
        this.servant = this.sa.GetComponentInParent<SkillServant>();
        if (this.servant == null || this.servant.owner == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
    }

    public override void Execute(TAEventPara para)
    {
        // These are reset before each run, so the slowdown starts at full speed and the freeze
        // timer at zero.
        this.tempSpeed = 1f;
        this.frozentimer = 0f;
        base.Execute(para);
        if (para.target is RoleController)
        {
            this.role = (RoleController)para.target;
            this.cor = MonoBehaviourTool.StartCzfTask(this.servant, this.MyTask(), null);
            return;
        }
        Debug.LogError("目标错误:" + para.target.name);
    }

    private IEnumerator MyTask()
    {
        this.role.status.moveRate.Add(1f);
        this.effectApplied = true;
        Debug.Log("开始减速");
        while (this.tempSpeed >= 0f)
        {
            yield return CzfFixedUpdateManager.wait;
            // The previous entry is removed before the lowered one is added, so the list holds
            // only one value from this ability at a time.
            this.role.status.moveRate.Remove(this.tempSpeed);
            // Each step subtracts deltaTime / beforeFrozentime. For example, 0.5 s with 0.02 s
            // steps takes 0.04 per step and needs about 25 steps to pass zero.
            this.tempSpeed -= 1f / (this.beforeFrozentime / CzfFixedUpdateManager.deltaTime);
            this.role.status.moveRate.Add(this.tempSpeed);
        }
        this.role.status.moveRate.Remove(this.tempSpeed);
        this.role.status.moveRate.Add(0f);
        Debug.Log("开始冻结");
        this.role.status.frozen.Add(true);
        while (this.frozentimer < this.allfrozentime)
        {
            yield return CzfFixedUpdateManager.wait;
            this.frozentimer += CzfFixedUpdateManager.deltaTime;
        }
        this.role.status.moveRate.Remove(0f);
        this.role.status.frozen.Remove(true);
        this.effectApplied = false;
        Debug.Log("移除冻结");
    }

    public override void MyStop()
    {
        base.MyStop();
        MonoBehaviourTool.StopCzfTask(this.servant, this.cor);
        if (this.effectApplied && this.role != null)
        {
            this.effectApplied = false;
            // A non-negative tempSpeed means the slowdown loop was still running; otherwise the
            // freeze stage is holding moveRate 0 and the frozen flag.
            if (this.tempSpeed >= 0f)
            {
                this.role.status.moveRate.Remove(this.tempSpeed);
            }
            else
            {
                this.role.status.moveRate.Remove(0f);
                this.role.status.frozen.Remove(true);
            }
        }
    }
}
