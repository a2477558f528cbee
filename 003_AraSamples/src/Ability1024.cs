/*
 * Fires volleys of arrows from the enclosing SkillCreated. Every rate seconds of unfrozen time it
 * creates count arrows aimed at one position on the opposing team and links them in a shared
 * group. It then launches them one by one about 0.1 seconds apart. Execute must find the
 * SkillCreated and runs once per instance. The coroutine lives on this ability's own object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability1024 : AbilityBase {
    /// <summary>
    /// 产生子弹时间间隔
    /// </summary>
    public float rate;
    /// <summary>
    /// 每次产生的子弹数量
    /// </summary>
    public int count;

    public string  arrowId;

    bool started = false;

    SkillCreated sc;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = Convert.ToSingle(arr[0]);
        count = Convert.ToInt32(arr[1]);
        arrowId = Convert.ToString(arr[2]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        sc= sa.GetComponentInParent<SkillCreated>();
        if(sc==null) {
            Debug.LogError("挂载错误!");
            return;
        }

        if (started) {
            Debug.LogError("重复启动!");
            return;
        }
        started = true;
        sa.StartCzfTask(MyTask());
    }

    IEnumerator MyTask() {
        float time = 0;
        while (true) {
            yield return CzfFixedUpdateManager.wait;

            // Frozen ticks neither advance the timer nor fire.
            if(sc.status.IsFrozen()) {
                continue;
            }

            
            time += CzfFixedUpdateManager.deltaTime;
            if (time >= rate) {
                time = 0;
                // The aim point is fixed once per volley, so every arrow in that volley heads for
                // the same point.
                Vector3 targetRole = sc.owner.team.otherTeam.GetNearPosition(sa.transform.position, 1);//优先查找Role

                List<SkillArrow> arrowGroup = new List<SkillArrow>();
                List<SkillArrow> createdArrow = new List<SkillArrow>();
                //创建所有子弹
                for (int i = 0; i < count; i++) {
                    SkillArrow arrow = SkillArrowManager.current.GetArrow(arrowId, sc.charge, sc.skillId, sc.owner);
                    arrow.Init(sc.owner, sc.attackPos.position, targetRole);
                    // All arrows in a volley share one list object, so each can see the whole
                    // group.
                    arrow.arrowsGroup = arrowGroup;
                    arrowGroup.Add(arrow);
                    createdArrow.Add(arrow);
                    // The arrow is deactivated after Init; MyStart is called on it when its turn
                    // in the launch loop comes.
                    arrow.gameObject.SetActive(false);
                }

                //每隔0.1秒发射子弹
                for (int i = 0; i < createdArrow.Count; i++) {
                    SkillArrow arrow = (SkillArrow)createdArrow[i];
                    if (arrow != null && arrow.gameObject != null) {
                        arrow.MyStart(sc.owner);
                    }

                    // The volley timer is reused for the launch gap, and the frozen check is not
                    // applied while waiting.
                    time = 0;
                    // The loop waits until more than 0.1 seconds have built up; with ticks of 0.04
                    // it takes three ticks, ending at 0.12. After the last launch time still holds
                    // that gap, so the wait for the next volley starts from about 0.1.
                    while (time <= 0.1f) {
                        yield return CzfFixedUpdateManager.wait;
                        time += CzfFixedUpdateManager.deltaTime;
                    }
                }

            }
        }
    }
}
