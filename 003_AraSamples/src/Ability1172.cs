/*
 * Animates a BoxCollider2D's offset and size from a first pair of values to a second over useTime
 * seconds. Execute finds the SkillCreated and its box collider, logging and returning if either is
 * missing, then restarts MyTask. MyTask writes the start values, then lerps toward the end values
 * each fixed tick. MyStop halts the task and puts the start values back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Ability1172 : AbilityBase
{
    public float offsetX1;
    public float offsetY1;
    public float sizeX1;
    public float sizeY1;
    public float offsetX2;
    public float offsetY2;
    public float sizeX2;
    public float sizeY2;
    public float useTime;
    SkillCreated sc;
    BoxCollider2D collider;
    CzfCoroutine coro;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] needtoString = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        // Four "x,y" pairs come in this order: start offset, start size, end offset, end size.
        // useTime follows them.
        needtoString.GetNextElement(out string temp, "0,0", _temp =>
        {
            _temp.Split(',').GetNextElement(out offsetX1,0)
                            .GetNextElement(out offsetY1, 0);
        }).GetNextElement(out temp, "0.01,0.01", _temp =>
        {
            _temp.Split(',').GetNextElement(out sizeX1, 0.01f)
                            .GetNextElement(out sizeY1, 0.01f);
        }).GetNextElement(out temp, "0,0", _temp =>
        {
            _temp.Split(',').GetNextElement(out offsetX2, 0)
                            .GetNextElement(out offsetY2, 0);
        }).GetNextElement(out temp, "0.01,0.01", _temp =>
        {
            _temp.Split(',').GetNextElement(out sizeX2, 0.01f)
                            .GetNextElement(out sizeY2, 0.01f);
        }).GetNextElement(out useTime, 0);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        sc = sa.GetComponentInParent<SkillCreated>();
        if(sc == null)
        {
            Debug.Log("Ability1172必须挂载在召唤物或者箭矢身上");
            return;
        }
        collider = sc.GetCom<BoxCollider2D>();
        if (collider == null)
        {
            Debug.Log("Ability1172变化的碰撞盒必须是BoxCollider2D类型");
            return;
        }
        // Stopping the old task first keeps two runs from writing to the same collider.
        sc.StopCzfTask(coro);
        coro = sc.StartCzfTask(MyTask());
    }

    public override void MyStop()
    {
        base.MyStop();
        if(sc != null)
        {
            sc.StopCzfTask(coro);
            Vector2 offset = new Vector2(offsetX1, offsetY1);
            Vector2 size = new Vector2(sizeX1, sizeY1);

            if (collider != null)
            {
                collider.offset = offset;
                collider.size = size;
            }
        }
    }

    IEnumerator MyTask()
    {
        Vector2 startOffset = new Vector2(offsetX1, offsetY1);
        Vector2 startSize = new Vector2(sizeX1, sizeY1);

        Vector2 endOffset = new Vector2(offsetX2, offsetY2);
        Vector2 endSize = new Vector2(sizeX2, sizeY2);

        collider.offset = startOffset;
        collider.size = startSize;

        // A zero or negative useTime jumps straight to the end values without waiting a tick.
        if (useTime <= 0f)
        {
            collider.offset = endOffset;
            collider.size = endSize;
            yield break;
        }
        float runTime = 0f;
        while (runTime < useTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
            // bili can go past 1 on the last tick, but Vector2.Lerp clamps it. For example, a size
            // going from (0.01,0.01) to (2,1) over 0.5 s is (1.005,0.505) at 0.25 s.
            float bili = runTime / useTime;
            collider.offset = Vector2.Lerp(startOffset, endOffset, bili);
            collider.size = Vector2.Lerp(startSize, endSize, bili);
        }
        // The end values stay after the task finishes, until MyStop restores the start pair.
        collider.offset = endOffset;
        collider.size = endSize;
    }
}
