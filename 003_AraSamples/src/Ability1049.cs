/*
 * Splits a flying SkillArrow into count + 1 new arrows. They are made hidden at its position,
 * spread along its up axis over splitTime, then launched one after another shot seconds apart,
 * each with the source arrow's rotation and speed. The new arrows join the source's arrowsGroup
 * list, and the coroutine runs on FightController.current rather than on the arrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//箭矢-散射
public class Ability1049 : AbilityBase
{
    public int count;
    public string arrowId;
    public float splitTime = 0.1f;
    public float gap = 0.5f;
    public float shot = 0.1f;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // Parts are read in the order arrowId|count|gap|splitTime|shot.
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        this.arrowId = Convert.ToString(para[0]);
        this.count = Convert.ToInt32(para[1]);
        this.gap = Convert.ToSingle(para[2]);
        this.splitTime = Convert.ToSingle(para[3]);
        this.shot = Convert.ToSingle(para[4]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is SkillArrow)
        {
            FightController.current.StartCzfTask(MyTask((SkillArrow)para.target));
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
            return;
        }
    }
    private IEnumerator MyTask(SkillArrow sc)
    {
        if (sc == null) yield break;
        var lMove = new List<Vector3>();
        var arrowCreated = new List<SkillArrow>();
        //prepare
        for (int i = 0; i < count + 1; i++)
        {
            var c = SkillArrowManager.current.GetArrow(arrowId, sc.charge, sc.skillId, sc.owner);
            c.Init(sc.owner, sc.transform.position, sc.target);
            c.arrowsGroup = sc.arrowsGroup;
            c.arrowsGroup.Add(c);
            c.gameObject.SetActive(false);
            arrowCreated.Add(c);
        }
        var time = 0f;
        // If the source arrow has gone while the copies were being made, they are destroyed
        // instead of launched.
        if (sc == null || sc.gameObject == null)
        {
            for (int i = 0; i < arrowCreated.Count; i++)
            {
                arrowCreated[i].MyDestroy(arrowCreated[i].owner, true);
            }
            yield break;
        }
        // Speed, position and rotation are sampled once here, so later changes to the source arrow
        // do not reach the copies.
        var nowSpeed = sc.nowSpeed;
        var pos = sc.transform.position;
        var rotation = sc.transform.rotation;
        //setting
        for (int i = 0; i < count + 1; i++)
        {
            // Integer division centres the spread. With count 3 the factor is i - 1, giving -1, 0,
            // 1 and 2 gaps for the four arrows. The sign follows up.y, so a positive factor never
            // moves toward higher world y.
            if (sc.transform.up.y < 0)
                lMove.Add(pos + sc.transform.up * ((i - (count - 1) / 2) * gap));
            else
                lMove.Add(pos - sc.transform.up * ((i - (count - 1) / 2) * gap));
        }
        for (int i = 0; i < arrowCreated.Count; i++)
        {
            if (arrowCreated[i] != null && arrowCreated[i].gameObject != null)
            {
                arrowCreated[i].transform.rotation = rotation;
                arrowCreated[i].gameObject.SetActive(true);
            }
        }
        //split
        time = 0;
        while (time <= splitTime)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            for (int i = 0; i < arrowCreated.Count; i++)
            {
                if (arrowCreated[i] != null && arrowCreated[i].gameObject != null)
                {
                    arrowCreated[i].transform.rotation = rotation;
                    // Lerp clamps the ratio, so the final step lands exactly on each slot even
                    // when time passes splitTime.
                    arrowCreated[i].transform.position = Vector3.Lerp(pos, lMove[i], time / splitTime);
                }
            }
        }
        //shot
        for (int i = 0; i < arrowCreated.Count; i++)
        {
            // With shot 0 or less, all copies launch in one step. Otherwise each copy, the first
            // included, waits until more than shot seconds have passed.
            if (shot > 0)
            {
                time = 0;
                while (time <= shot)
                {
                    yield return CzfFixedUpdateManager.wait;
                    time += CzfFixedUpdateManager.deltaTime;
                }
            }
            var arrow = arrowCreated[i];
            if (arrow != null && arrow.gameObject != null)
            {
                arrow.MyStart(arrow.owner);
                arrow.nowSpeed = nowSpeed;
            }
        }
    }
}
