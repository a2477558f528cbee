/*
 * Spawns a spread of arrows around a servant, flies them in straight lines, widens them, and
 * clears them after a fixed time. Execute finds the SkillServant and restarts MyTask on it. MyTask
 * creates every arrow in one pass, then ticks until flyTime, dropping arrows that report isDestory
 * and scaling the rest. ClearArrow runs at the end of MyTask and from MyStop. It detaches and
 * destroys whatever is left in skillArrowList, the list both of them share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 箭雨表现
/// </summary>
public class Ability1168 : AbilityBase
{
    int shotCount;
    string arrowID;
    float minSpeed;
    float maxSpeed;
    float xMinRange;
    float xMaxRange;
    float yMinRange;
    float yMaxRange;
    float minAngle;
    float maxAngle;
    float flyTime;//飞行时间
    bool ignoreCollider;
    /// <summary>
    /// 初始箭矢大小
    /// </summary>
    float startSize;
    /// <summary>
    /// 结束箭矢大小
    /// </summary>
    float endSize;
    /// <summary>
    /// 大小变化时间
    /// </summary>
    float sizeChangeTime;
    List<SkillArrow> skillArrowList = new List<SkillArrow>();

    SkillServant servant;
    CzfCoroutine coro;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] needtoString = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        // The nested comma lists hold ranges: speed "min,max", the x and y offset ranges, the
        // angle range, and size "start,end,time".
        needtoString.GetNextElement(out shotCount, 8)
            .GetNextElement(out arrowID, "JS_60000")
            .GetNextElement(out string speedStr, "15,20", _speedStr => 
            {
                _speedStr.Split(',').GetNextElement(out minSpeed, 15f)
                         .GetNextElement(out maxSpeed, 20f);
            })
            .GetNextElement(out string xRangeStr, "-1,1", _xRangeStr =>
            {
                _xRangeStr.Split(',').GetNextElement(out xMinRange, -1f)
                          .GetNextElement(out xMaxRange, 1f);
            })
            .GetNextElement(out string yRangeStr, "0,1", _yRangeStr =>
            {
                _yRangeStr.Split(',').GetNextElement(out yMinRange, 0f)
                          .GetNextElement(out yMaxRange, 1f);
            })
            .GetNextElement(out string angleStr, "-15,15", _angleStr =>
            {
                _angleStr.Split(',').GetNextElement(out minAngle, -15f)
                         .GetNextElement(out maxAngle, 15f);
            })
            .GetNextElement(out flyTime, 5f)
            .GetNextElement(out ignoreCollider, true)
            .GetNextElement(out string sizeStr, "0.2,1,0.3", _sizeStr => 
            {
                _sizeStr.Split(',').GetNextElement(out startSize, 0.2f)
                                   .GetNextElement(out endSize, 1f)
                                   .GetNextElement(out sizeChangeTime, 0.3f);
            });
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            Debug.Log("Ability1168挂载对象必须为Servant");
            return;
        }
        // Stopping coro first means a repeated Execute restarts the rain instead of running two
        // tasks on the same list.
        servant.StopCzfTask(coro);
        coro = servant.StartCzfTask(MyTask());
    }

    public override void MyStop()
    {
        base.MyStop();
        if(servant != null)
        {
            servant.StopCzfTask(coro);
            ClearArrow();
        }
    }
    IEnumerator MyTask()
    {
        for (int i = 0; i < shotCount; i++)
        {
            // Each arrow draws its own speed, and its OnFly closure below keeps that value.
            float speed = FightController.Rand(minSpeed, maxSpeed);
            Vector2 posOffset = (Vector2)servant.transform.position + new Vector2(FightController.Rand(xMinRange, xMaxRange), FightController.Rand(yMinRange, yMaxRange));
            SkillArrow arrow = SkillArrowManager.current.GetArrow(arrowID, servant.charge, servant.skillId,servant.owner);
            arrow.Init(servant.owner,posOffset, posOffset + Vector2.up * 20);
            float angle = FightController.Rand(minAngle, maxAngle);
            // A rotation of 90 points transform.right straight up. The random angle tilts it one
            // way for a left-side team and the mirror way otherwise, so a draw of 10 gives 100° on
            // the left and 80° on the right.
            if (servant.owner.team.left) 
            {
                angle = 90f + angle;
            }
            else
            {
                angle = 90f - angle;
            }
            arrow.OnFly = (_arrow, deltaTime) =>
            {
                float speedForDeltaTime = deltaTime * speed;//反射需要
                // Each arrow moves along its own transform.right, so the Z rotation set after
                // MyStart fixes its heading.
                arrow.transform.position += arrow.transform.right * speedForDeltaTime;
                return speedForDeltaTime;
            };
            arrow.pierce = ignoreCollider;
            arrow.canPierceRole = ignoreCollider;
            arrow.MyStart(servant.owner);
            arrow.transform.rotation = QuaternionTool.SetZ(Quaternion.identity, angle);
            skillArrowList.Add(arrow);
        }
        float nowTime = 0f;
        while(nowTime < flyTime)
        {
            yield return CzfFixedUpdateManager.wait;
            nowTime += CzfFixedUpdateManager.deltaTime;
            for (int i = 0; i < skillArrowList.Count; i++)
            {
                // Destroyed arrows are unhooked and removed, and i-- re-checks the index that
                // RemoveAt shifted down.
                if (skillArrowList[i].isDestory)
                {
                    skillArrowList[i].OnFly = null;
                    skillArrowList[i].pierce = false;
                    skillArrowList[i].canPierceRole = false;
                    skillArrowList.RemoveAt(i);
                    i--;
                }
            }

            // Before sizeChangeTime the x-scale is lerped. With 0.2, 1 and 0.3, at 0.15 s p is 0.5
            // and the scale is 0.6. A negative sizeChangeTime skips both branches and leaves the
            // scale untouched.
            if (sizeChangeTime >= 0 && sizeChangeTime > nowTime)
            {
                float p = nowTime / sizeChangeTime;
                p = Mathf.Clamp(p, 0, 1f);
                float size = Mathf.Lerp(startSize, endSize, p);
                foreach (var item in skillArrowList)
                {
                    item.transform.localScale = new Vector3(size, 1, 1);
                }
            }
            else if (sizeChangeTime >= 0 && sizeChangeTime + CzfFixedUpdateManager.deltaTime*3f > nowTime)
            {
                // This branch runs for about three ticks after sizeChangeTime. The lerp branch
                // stops before p reaches 1, so this is where endSize gets written exactly.
                foreach (var item in skillArrowList)
                {
                    item.transform.localScale = new Vector3(endSize, 1, 1);
                }
            }

        }
        // This is reached only when flyTime runs out, and it destroys the arrows still alive.
        ClearArrow();
        yield break;
    }

    void ClearArrow()
    {
        foreach (var item in skillArrowList)
        {
            item.OnFly = null;
            item.pierce = false;
            item.canPierceRole = false;
            item.MyDestroy(item.owner, true);
        }
        skillArrowList.Clear();
    }
}
