/*
 * Runs a damage-over-time zone carried by a SkillServant. MyStart finds the parent servant and its
 * owner and starts two tasks on that servant. One task deals damage every gapTime seconds to each
 * collected target that is not on the servant's team, with an optional random effect and sound.
 * The other task prunes targets that have left the servant's range. Execute only adds targets to
 * the shared list, and MyStop stops both tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1080 : AbilityBase
{
    private float gapTime;

    private float harm;

    private List<string> effects;

    private CzfCoroutine coro;

    private CzfCoroutine coroHarm;

    private SkillServant servant;

    private RoleController owner;

    private List<MonoBehaviour> targets;

    private string sound;

    public Ability1080()
    {
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // abilitynumber is 'gapTime|harm[|effect names joined by commas[|sound]]'; the first two
        // items are required.
        string[] par = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split(new char[]{'|'});
        this.gapTime = float.Parse(par[0]);
        this.harm = float.Parse(par[1]);
        if (par.Length > 2)
        {
            this.effects = new List<string>(par[2].Split(new char[]{','}));
            // Empty names from splits such as 'a,,b' are dropped; i-- keeps the index on the
            // element that slid into the removed slot.
            for (int i = 0; i < this.effects.Count; i++)
            {
                if (StringTool.IsNullOrEmpty(this.effects[i]))
                {
                    this.effects.RemoveAt(i);
                    i--;
                }
            }
        }
        if (par.Length > 3)
        {
            this.sound = par[3];
        }
    }

    public override void MyStart()
    {
        base.MyStart();
        this.servant = this.sa.GetComponentInParent<SkillServant>();
        // If there is no servant or owner, the method returns before any task starts.
        if (this.servant == null || this.servant.owner == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
        this.owner = this.servant.owner;
        this.coro = MonoBehaviourTool.StartCzfTask(this.servant, this.MyTask(), null);
        this.coroHarm = MonoBehaviourTool.StartCzfTask(this.servant, this.MyHarmTask(), null);
        this.targets = new List<MonoBehaviour>();
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        MonoBehaviour item = para.target;
        // Duplicates are skipped, so a target that re-enters is still damaged only once per tick.
        if (!this.targets.Contains(item))
        {
            this.targets.Add(item);
        }
    }

    private IEnumerator MyHarmTask()
    {
        float time = 0f;
        for (;;)
        {
            yield return CzfFixedUpdateManager.wait;
            // Time builds up per fixed step and resets to zero on a hit, so any overshoot past
            // gapTime is dropped. For example, with gapTime 1 and 0.3 s steps, hits land at 1.2 s
            // and then every 1.2 s.
            time += CzfFixedUpdateManager.deltaTime;
            if (time >= this.gapTime)
            {
                time = 0f;
                for (int i = 0; i < this.targets.Count; i++)
                {
                    MonoBehaviour bHarmAble = this.targets[i];
                    if (bHarmAble is RoleController)
                    {
                        RoleController role = (RoleController)bHarmAble;
                        // Teams are compared on every tick, so a team change after a target was
                        // added still takes effect.
                        if (role.team != this.servant.GetTeam())
                        {
                            role.harmAble.Harm(this.harm, this.owner);
                            Debug.Log("对角色伤害");
                        }
                    }
                    else if (bHarmAble is SkillServant)
                    {
                        SkillServant servant = (SkillServant)bHarmAble;
                        if (servant.GetTeam() != this.servant.GetTeam())
                        {
                            servant.harmAble.Harm(this.harm, this.owner);
                            Debug.Log("SkillServant");
                        }
                    }
                    else
                    {
                        Debug.Log("其他类型");
                    }
                }
                if (this.effects != null && this.effects.Count > 0)
                {
                    string effect = this.effects[FightController.Rand(this.effects.Count - 1)];
                    EffectManager.current.CreateEffect(effect, this.servant.effectParent.position, this.servant.effectParent.rotation, this.servant.effectParent, true);
                }
                if (!StringTool.IsNullOrEmpty(this.sound))
                {
                    ZSoundTool.instance.PlaySound(this.sound, ZSoundTool.SoundType.fight);
                }
            }
        }
    }

    private IEnumerator MyTask()
    {
        for (;;)
        {
            // The range sweep runs once every ten fixed steps, not on every step.
            for (int i = 0; i < 10; i++)
            {
                yield return CzfFixedUpdateManager.wait;
            }
            for (int j = 0; j < this.targets.Count; j++)
            {
                MonoBehaviour target = this.targets[j];
                if (!this.servant.CheckInRange(target))
                {
                    // A target that is out of range is removed from the list and from the
                    // servant's checks; j-- makes up for the shift after RemoveAt.
                    this.targets.RemoveAt(j);
                    this.servant.RemoveCheck(target);
                    j--;
                }
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        MonoBehaviourTool.StopCzfTask(this.servant, this.coro);
        MonoBehaviourTool.StopCzfTask(this.servant, this.coroHarm);
    }
}
