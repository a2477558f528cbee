/*
 * Waits a configured time after the servant starts, then fires its effect on each enemy role the
 * servant touches. LoadConfig reads a delay, a list of effect names and a sound. MyStart finds the
 * parent SkillServant and starts the timed task. When the delay ends, the task attaches MyTrigger
 * to the servant's OnTrigger, shows one effect and plays the sound. MyStop detaches the handler.
 * Collisions before the delay ends cause nothing, because the handler is not attached yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using PrideNor;

/// <summary>
/// 召唤物 存活x秒后 的 触发器
/// </summary>
public class Trigger1019 : TriggerBase {

    /// <summary>
    /// Set in MyStart and cleared in MyStop; MyTrigger reads its owner's team, charge and skillId,
    /// so it must be non-null while the handler is attached.
    /// </summary>
    SkillServant servant;
    float delay;
    List<string> effects;
    string sound;

    public Trigger1019()
        : base() {
    }

    public override void LoadConfig(System.Collections.Hashtable config) {
        base.LoadConfig(config);
        // The format is "delay|effects|sound": "2.5|a,,b|hit" gives delay 2.5, effects [a, b] and
        // sound "hit".
        string[] parlist = HashtableTool.GetVal<string>(config, "triggernumber").Split('|');
        // An empty first field leaves delay at 0, so the task's wait loop does not run and the
        // handler is attached right away.
        if (!StringTool.IsNullOrEmpty(parlist[0])) {
            delay = System.Convert.ToSingle(parlist[0]);
        }
        if (parlist.Length > 1) {
            effects = new List<string>(parlist[1].Split(','));
            for (int i = 0; i < effects.Count; i++) {
                if (StringTool.IsNullOrEmpty(effects[i])) {
                    // Empty names from doubled or trailing commas are removed; i-- makes the loop
                    // look again at the index that now holds the next name.
                    effects.RemoveAt(i);
                    i--;
                }
            }
        }
        if (parlist.Length > 2) {
            sound = parlist[2];
        }
    }

    public override void MyStart() {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant != null) {
            sa.StartCzfTask(MyTask());
        }
        else {
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if (sam == null) {
                Debug.LogError("Trigger1007 只能挂载在召唤物上");
            }
        }
    }

    IEnumerator MyTask() {
        float time = 0;
        // Time grows in fixed-update steps, so the wait ends on the first tick where the sum
        // reaches delay.
        while (time < delay) {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
        }
        if (servant != null) {
            // Removing before adding keeps the handler attached only once.
            servant.OnTrigger -= MyTrigger;
            servant.OnTrigger += MyTrigger;
            servant.roles.Clear();

            if (effects != null && effects.Count > 0) {
                // Picks one configured effect with FightController.Rand and spawns it as a child
                // of servant.effectParent, at that transform's position and rotation.
                string effectName = effects[FightController.Rand(effects.Count - 1)];
                EffectManager.current.CreateEffect(effectName, servant.effectParent.position, servant.effectParent.rotation, servant.effectParent);
            }
            if (sound != null && !StringTool.IsNullOrEmpty(sound)) {
                ZSoundTool.instance.PlaySound(sound, ZSoundTool.SoundType.fight);
            }
        }
    }

    public override void MyStop() {
        base.MyStop();
        if (servant != null) {
            servant.OnTrigger -= MyTrigger;
            servant = null;
        }
    }

    void MyTrigger(MyCollider2D collider) {
        if (!(collider.owner is RoleController)) {
            return;
        }
        RoleController role = (RoleController)collider.owner;
        // Roles on the servant owner's team are skipped, so only enemies fire the effect.
        if (role.team == servant.owner.team) {
            return;
        }
        // Only target 1, the touched role, is handled; any other value only logs an error.
        switch (target) {
            case 1://效果作用在触发对象上
                this.Trigger(new TAEventPara(role, servant.charge, servant.skillId, servant.owner));
                break;
            default:
                UnityEngine.Debug.LogError("未定义的target:" + target);
                break;
        }

    }

}
