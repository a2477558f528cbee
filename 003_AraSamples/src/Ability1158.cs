/*
 * Draws damaging links from the owning servant to objects that trigger it. Execute records each
 * new role, servant or arrow in runTimeDataDic, and a single per-tick task manages those entries.
 * On each tick it advances link and rest timers, drops entries whose targets are gone, and breaks
 * links that ran too long or stretched beyond maxDis. It then opens new links up to maxLinkCount,
 * aims and sizes each link effect, and applies damage about once per second of link. When the
 * arrow above this ability is destroyed, the task ends and the servant is destroyed; MyStop tears
 * down all link effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
public class Ability1158 : AbilityBase
{
    private float damage;
    private float durable;
    private string specialName;
    private int maxLinkCount;
    private float linkMaxTime;
    private float linkIntervalTime;
    private float maxDis;
    private CzfCoroutine taskCoro;
    private SkillServant servant;
    private SkillArrow skillArrow;

    /// <summary>
    /// Number of live link effects; it rises when one is created, falls when one is stopped or
    /// destroyed, and is compared with maxLinkCount before linking.
    /// </summary>
    private int nowLinkCount;
    public enum LinkTargetType { NONE,ROLE,SERVANT,ARROW}
    /// <summary>
    /// Per-target link state: linkTime counts seconds of the current link, breakTime counts seconds
    /// since the last link ended, and hurtTime counts seconds since the last damage.
    /// </summary>
    abstract class LinkData
    {
        /// <summary>
        /// Link effect object while linked, null while not linked.
        /// </summary>
        public GameObject linkObj;
        public float linkTime;
        public float breakTime;
        public float hurtTime;
        public LinkTargetType linkTargetType { get; protected set; }
        public MonoBehaviour Target { get; protected set; }
        public abstract U GetTarget<U>() where U : MonoBehaviour ;
    }
    
    class LinkData<T> : LinkData where T: MonoBehaviour
    {
        public T target { get; private set; }
        public LinkData(T target)
        {
            this.target = target;
            if (target != null)
            {
                // The checks run in this order, so an object with both a SkillServant and a
                // SkillArrow is treated as a servant; roles are also found through parents.
                if (target.GetComponent<SkillServant>())
                {
                    linkTargetType = LinkTargetType.SERVANT;
                }
                else if (target.GetComponent<SkillArrow>())
                {
                    linkTargetType = LinkTargetType.ARROW;
                }
                else if (target.GetComponentInParent<RoleController>()){
                    linkTargetType = LinkTargetType.ROLE;
                }
                else
                {
                    linkTargetType = LinkTargetType.NONE;
                }
                Target = target;
            }
            else
            {
                linkTargetType = LinkTargetType.NONE;
            }
        }

        public override U GetTarget<U>()
        {
            // Returns the target only when U is T or a base of T; asking for another type yields
            // null, which MyTask treats as a gone target.
            if (typeof(U).Equals(typeof(T)) || typeof(T).IsSubclassOf(typeof(U)))
            {
                return target as U;
            }
            return null;
        }

        
    }
    /// <summary>
    /// Keyed by the concrete target component, so each object has at most one entry.
    /// </summary>
    private Dictionary<MonoBehaviour, LinkData> runTimeDataDic = new Dictionary<MonoBehaviour, LinkData>();
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] s = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        s.GetNextElement( out damage).
        GetNextElement(out durable).
        GetNextElement(out specialName, "null").
        GetNextElement(out maxLinkCount,1).
        GetNextElement(out linkMaxTime, 1).
        GetNextElement(out linkIntervalTime, 1).
        GetNextElement(out maxDis, 5);
    }

    public override void MyStart()
    {
       
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null || servant.owner == null)
        {
            UnityEngine.Debug.LogError("挂载错误");
            return;
        }
        skillArrow = null;
        runTimeDataDic.Clear();
        nowLinkCount = 0;
        MonoBehaviourTool.StopCzfTask(servant, taskCoro);
        taskCoro = servant.StartCzfTask(MyTask());
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target == null) return;
        // The owning arrow is looked up on the first trigger; MyTask ends once that arrow is
        // destroyed.
        if (skillArrow == null)
        {
            skillArrow = sa.GetComponentInParent<SkillArrow>();
        }
        if (para.target is SkillArrow || para.target.GetComponent<SkillArrow>())
        {
            var temp = para.target as SkillArrow;
            if (temp == null)
            {
                temp = para.target.GetComponent<SkillArrow>();
            }
            if (!runTimeDataDic.ContainsKey(temp))
            {
                // breakTime starts at linkIntervalTime, so a link can form on the next tick, and
                // hurtTime of 1 makes an arrow take its first hit on the tick after linking.
                runTimeDataDic.Add(temp, new LinkData<SkillArrow>(temp) { breakTime = linkIntervalTime ,hurtTime = 1,
                    });
            }
        }
        else if (para.target is SkillServant || para.target.GetComponent<SkillServant>())
        {
            var temp = para.target as SkillServant;
            if (temp == null)
            {
                temp = para.target.GetComponent<SkillServant>();
            }
            var tag = HashtableTool.GetVal<string>(temp.info, "tag");
            // A tag containing "buff" excludes the servant, which also covers "debuff"; servants
            // without harmAble are skipped as well because they cannot be harmed.
            if (tag.Contains("debuff") || tag.Contains("buff"))
            {
                return;
            }
            if (temp.harmAble == null) return;
            if (!runTimeDataDic.ContainsKey(temp))
            {
                // Servants and roles start with hurtTime 0, so their first damage comes only after
                // more than a second of link.
                runTimeDataDic.Add(temp, new LinkData<SkillServant>(temp) { breakTime = linkIntervalTime ,
                    });
            }
        }else if (para.target is RoleController || para.target.GetComponentInParent<RoleController>())
        {
            var temp = para.target as RoleController;
            if (temp == null)
            {
                temp = para.target.GetComponentInParent<RoleController>();
            }
            if (!runTimeDataDic.ContainsKey(temp))
            {
                runTimeDataDic.Add(temp, new LinkData<RoleController>(temp) { breakTime = linkIntervalTime ,
                    });
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            MonoBehaviourTool.StopCzfTask(servant, taskCoro);
        }
        taskCoro = null;
        // Link effects are stopped through FightEffect before the entries are cleared.
        foreach (var item in runTimeDataDic)
        {
            if (item.Value.linkObj!=null)
            {
                var fx = item.Value.linkObj.GetComponent<FightEffect>();
                fx.MyStop();
                item.Value.linkObj = null;
            }
        }
        runTimeDataDic.Clear();
        nowLinkCount = 0;
    }

    IEnumerator MyTask()
    {
        List<MonoBehaviour> removeKeyList = new List<MonoBehaviour>();
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Breaking out of the loop runs the servant teardown at the end of the method.
            if(skillArrow!=null && skillArrow.isDestory)
            {
                break;
            }
            removeKeyList.Clear();
            foreach (var item in runTimeDataDic)
            {
                // Only one timer runs per tick, chosen by whether the entry is linked.
                if (item.Value.linkObj!=null)
                {
                    item.Value.linkTime += CzfFixedUpdateManager.deltaTime;
                    item.Value.hurtTime += CzfFixedUpdateManager.deltaTime;
                }
                else
                {
                    item.Value.breakTime += CzfFixedUpdateManager.deltaTime;
                }
                switch (item.Value.linkTargetType)
                {
                    case LinkTargetType.NONE:
                        removeKeyList.Add(item.Key);
                        break;
                    case LinkTargetType.ROLE:
                        var target = item.Value.GetTarget<RoleController>();
                        if (target == null || target.death)
                        {
                            removeKeyList.Add(item.Key);
                        }
                        break;
                    case LinkTargetType.SERVANT:
                        var target2 =item.Value.GetTarget<SkillServant>();
                        if (target2 == null || target2.isDestory)
                        {
                            removeKeyList.Add(item.Key);
                        }
                        break;
                    case LinkTargetType.ARROW:
                        var target3 =item.Value.GetTarget<SkillArrow>();
                        if (target3 == null || target3.isDestory)
                        {
                            removeKeyList.Add(target3);
                        }
                        break;
                }
                
            }
            // Removal happens in a second pass because the dictionary cannot change while it is
            // being enumerated.
            foreach (var item in removeKeyList)
            {
                LinkData linkData = runTimeDataDic[item];
                if (linkData != null && linkData.linkObj!=null)
                {

                    var fx = linkData.linkObj.GetComponent<FightEffect>();
                    fx.MyStop();
                    linkData.linkObj = null;
                    nowLinkCount--;
                }
                
                runTimeDataDic.Remove(item);
            }
            //如果量到一定时间或者超过距离则断开
            foreach (var item in runTimeDataDic)
            {
                if (item.Value.linkObj == null) continue;
                // Distance is measured with z set to 0, so only the XY plane counts.
                if(item.Value.linkTime > linkMaxTime ||
                    (item.Value.Target.transform.position- servant.transform.position).SetZ(0).magnitude > maxDis)
                {
                    GameObject.Destroy(item.Value.linkObj);
                    nowLinkCount--;
                    // Resetting breakTime makes the target rest linkIntervalTime before relinking,
                    // and hurtTime of 1 primes the next link to hit on its first tick.
                    item.Value.breakTime = 0;
                    item.Value.linkTime = 0;
                    item.Value.hurtTime = 1;
                    
                }
            }
            if (nowLinkCount < maxLinkCount)
            {
                foreach (var item in runTimeDataDic)
                {
                    // The count is re-checked inside the loop because each new link raises it.
                    if (nowLinkCount >= maxLinkCount)
                    {
                        break;
                    }
                    if(item.Value.linkObj != null) continue;
                    if (item.Value.breakTime< linkIntervalTime) continue;
                    if ((item.Value.Target.transform.position - servant.transform.position).SetZ(0).magnitude > maxDis) continue;
                    // With specialName "null" no effect is created, so no link forms and no damage
                    // is ever dealt.
                    if (specialName!="null")
                    {
                        FightEffect efx = EffectManager.current.CreateEffect(specialName,
                            servant.transform.position, Quaternion.identity, servant.transform, false
                            );
                        // The effect starts 1.8 units behind the servant along its right axis.
                        efx.transform.position -= servant.transform.right * 1.8f;
                        item.Value.linkObj = efx.gameObject;
                        var init = efx.GetComponent<EffectLink_LDGJ_fx>();
                        init.Init();
                        nowLinkCount++;
                    }
                }
            }
            //更新那更长度
            foreach (var item in runTimeDataDic)
            {
                if (item.Value.linkObj != null && item.Value.Target != null)
                {
                    var e =  item.Value.linkObj.GetComponent<EffectLink_LDGJ_fx>();
                    // On each tick the link is pointed at the target and its length is set to the
                    // current distance.
                    e.transform.right = (item.Value.Target.transform.position - e.transform.position).normalized;
                    e.SetDistance( (item.Value.Target.transform.position - e.transform.position).magnitude);
                }
            }
            foreach (var item in runTimeDataDic)
            {
                //如果到时间就造成伤害
                if(item.Value.linkObj != null && item.Value.hurtTime > 1)
                {
                    switch (item.Value.linkTargetType)
                    {

                        case LinkTargetType.ROLE:
                            var target = item.Value.GetTarget<RoleController>();
                            if (target!=null)
                            {
                                target.harmAble.Harm(damage,servant);
                            }
                            break;
                        case LinkTargetType.SERVANT:
                            var target2 = item.Value.GetTarget<SkillServant>();
                            if (target2 != null && target2.harmAble!=null)
                            {
                                target2.harmAble.Harm(damage,servant);
                                //显示伤害数字
                                Canvas beforeCanvas = FightController.current.beforeCanvas;
                                Vector3 showPosition = TrasformTool.WorldPostionToCanvas(target2.harmAble.transform.position,beforeCanvas); //应当在canvas上显示的位置
                                NumColor color = NumColor.gray;
                                CzfSingleton<HarmNumberManager>.current.ShowNums(damage.ToString(),
                                    beforeCanvas.transform, showPosition, color);
                            }
                            break;
                        case LinkTargetType.ARROW:
                            var target3 = item.Value.GetTarget<SkillArrow>();
                            if (target3!=null)
                            {
                                // Instead of taking damage, arrows are worn down by durable
                                // through both hit calls.
                                target3.HitDiff(durable);
                                target3.HitSharp(durable);
                            }
                            break;
                    }
                    item.Value.hurtTime = 0;
                }
            }
        }
        // Reached only through the break above, so the servant is destroyed once the carrying
        // arrow is.
        if (skillArrow!=null && skillArrow.isDestory)
        {
            servant.MyDestroy(servant.owner);
        }
    }
}
