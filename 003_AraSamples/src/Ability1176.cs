/*
 * Tracks a servant's remaining hp and decides what happens when it touches something that has a
 * HarmAble. Damage reported through OnHarm is queued in getHP and subtracted from nowHP on the
 * next fixed tick by HarmChange, which runs on CzfFixedUpdateManager.current rather than on the
 * servant. In Execute, a servant tagged "Boom" receives nowHP as damage, and contact with any
 * other servant or a role destroys this servant. OnMyDestroy triggers Boom, which spawns an
 * explosion with charge 0 and no box id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;


public class Ability1176 : AbilityBase
{

    public float harm;
    public int type;
    public float range;
    public string effect;
    public string sound;
    public string boxId;
    public SkillServant sc;

    private float nowHP;//记录当前血量
    private CzfCoroutine coro;//记录上次的任务
    private List<float> getHP = new List<float>();//接受伤害数字
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] paramArray = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        paramArray.
            GetNextElement(out harm, 0f).                                     //爆炸伤害
            GetNextElement(out type, 0).                                    //爆炸范围类型：包括原地范围伤害
            GetNextElement(out range, 0.1f).                                  //爆炸范围
            GetNextElement(out effect, "null").                             //爆炸特效
            GetNextElement(out sound, "null").                              //爆炸音效
            GetNextElement(out boxId, "null");								//判定区域
    }


    public override void MyStart()
    {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillServant>();

        if(sc == null)
        {
            SkillAffixManager affix = sa.GetComponentInParent<SkillAffixManager>();
            if(affix == null)
            {
                // A servant-less host under SkillAffixManager is accepted without a log, while any
                // other host logs an error. In both cases no events are hooked.
                Debug.LogError("Ability1176 只能挂载在召唤物上" + TrasformTool.GetPath(sa.transform));
            }
            return;
        }

        getHP.Clear();
        // Starts from the hp value in the servant's info, not from the harmAble's current value.
        nowHP = HashtableTool.GetVal<float>(sc.info, "hp");
        sc.OnHarm -= Harm;
        sc.OnHarm += Harm;
        sc.OnMyDestroy -= Boom;
        sc.OnMyDestroy += Boom;

        // Stops the previous tick task so that a repeated MyStart leaves only one HarmChange
        // running.
        CzfFixedUpdateManager.current.StopCzfTask(coro);
        coro = CzfFixedUpdateManager.current.StartCzfTask(HarmChange());
    }

    /// <summary>
    /// 改变当前血量
    /// </summary>
    /// <param name="harm"></param>
    /// <param name="fromMono"></param>
    private void Harm(float harm, MonoBehaviour fromMono)
    {
        // Only queues the damage; nowHP changes on the next tick, so an Execute in the same tick
        // still sees the old value.
        getHP.Add(harm);


    }

    /// <summary>
    /// 协程开启
    /// </summary>
    /// <returns></returns>
    private IEnumerator HarmChange()
    {
        while(true)
        {
            yield return CzfFixedUpdateManager.wait;
            foreach(var hp in getHP)
            {
                nowHP -= hp;
            }
            // Cleared after the loop rather than inside it, which keeps the foreach enumeration
            // valid.
            getHP.Clear();
        }
    }
    public override void MyStop()
    {
        base.MyStop();
        if(sc != null)
        {
            sc.OnHarm -= Harm;
            sc.OnMyDestroy -= Boom;
        }
        CzfFixedUpdateManager.current.StopCzfTask(coro);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if(sc != null && sc.gameObject != null && sc.harmAble != null)
        {

            if(!(para.target is HarmAble))
                return;

            HarmAble harmAble = para.target as HarmAble;

            if(harmAble.owner is SkillServant)
            {
                SkillServant other = harmAble.owner as SkillServant;

                if(other.myTag.Contains("Boom"))
                {
                    // Passes all of the tracked remaining hp on as damage; this servant is not
                    // destroyed in this branch.
                    harmAble.Harm(nowHP, other);
                }
                else
                    sc.MyDestroy(sc.owner);
            }
            else if(harmAble.owner is RoleController)
            {
                sc.MyDestroy(sc.owner);
            }
        }
    }


    private void Boom(SkillCreated skillCreated, RoleController roleController)
    {
        // Runs on every OnMyDestroy, whatever caused the destruction.
        SkillServantManager.current.GetBoomServant(sc.transform.position, harm,  sc.owner, 0, sc.skillId, type, range, effect, sound, null);
    }
}
