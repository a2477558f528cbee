/*
 * Acts as an air current around the servant that holds the ability. MyStart clears the tracked
 * lists and starts a fixed-step loop on that servant, and Execute registers arrows and servants
 * that reach it. Each step the loop bends registered arrows up or down by side and relative
 * height, damped by their durable value, and drops arrows that leave range. It also handles
 * registered servants by tag, hp and range. Energy balls and low-hp servants get their own
 * movement coroutine, which is tracked in dic so it can be removed later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
///   XG_1107 高空气流
/// </summary>
public class Ability1107 : AbilityBase
{
    /// <summary>
    /// 每秒变化大小
    /// </summary>
    public float speed;

    /// <summary>
    /// 挂载的召唤物
    /// </summary>
    SkillServant servant;

    float nertia;

    /// <summary>
    /// 血量阈值
    /// </summary>
    float hp;

    CzfCoroutine coro;


    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // abilitynumber is "speed|nertia|hp". speed is the turn in degrees per second, nertia is
        // the durable value at which arrows stop turning, and hp is the threshold compared with
        // servants' info.
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        speed = Convert.ToSingle(arr[0]);
        nertia = Convert.ToSingle(arr[1]);
        hp = Convert.ToSingle(arr[2]);


    }

    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null || servant.owner == null)
        {
            Debug.LogError("挂载错误");
            return;
        }

        targets.Clear();
        servants.Clear();

        // Stopping the old loop before starting one keeps a single loop when MyStart runs again.
        MonoBehaviourTool.StopCzfTask(servant, coro);
        dic.Clear();
        coro = MonoBehaviourTool.StartCzfTask(servant, MyTask());
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);

        if (para.target is SkillArrow)
        {
            var arrow = (SkillArrow)para.target;

            if (!targets.Contains(arrow))
            {
                targets.Add(arrow);
            }
        }
        else if (para.target is SkillServant)
        {
            var servantE = para.target as SkillServant;

            if (!servants.Contains(servantE))
            {
                servants.Add(servantE);

                // The energy ball check comes first, so an energy ball never gets ServantMove
                // whatever its hp.
                if (servantE.GetComponent<EnergyBall>() != null)
                {
                    CzfCoroutine UpdateYuePoTask = MonoBehaviourTool.StartCzfTask(servantE,()=> EnergyBallMove(servantE));

                    // The task is also registered on the servant through AddAction, and dic keeps
                    // it so the loop or MyStop can call RemoveAction later.
                    servantE.AddAction(UpdateYuePoTask);

                    // Removing before adding leaves one subscription even if the same servant is
                    // registered again.
                    servantE.OnMyDestroy -= OnSkillCreatedDestroy;
                    servantE.OnMyDestroy += OnSkillCreatedDestroy;
                    dic[servantE] = UpdateYuePoTask;
                }
                else if (HashtableTool.GetVal<int>(servantE.info, "hp", 0) < hp)
                {
                    CzfCoroutine UpdateYuePoTask = MonoBehaviourTool.StartCzfTask(servantE, () => ServantMove(servantE));

                    servantE.AddAction(UpdateYuePoTask);

                    servantE.OnMyDestroy -= OnSkillCreatedDestroy;
                    servantE.OnMyDestroy += OnSkillCreatedDestroy;
                    dic[servantE] = UpdateYuePoTask;
                }

            }

        }


    }

    /// <summary>
    /// Runs when a tracked servant is destroyed and drops its handler and dic entry.
    /// </summary>
    void OnSkillCreatedDestroy(SkillCreated skillCreated, RoleController role)
    {
        skillCreated.OnMyDestroy -= OnSkillCreatedDestroy;
        dic.Remove(skillCreated);
    }

    /// <summary>
    /// 数据停止
    /// </summary>
    public override void MyStop()
    {
        base.MyStop();

        if (servant != null)
        {
            MonoBehaviourTool.StopCzfTask(servant, coro);

            foreach (SkillServant _servant in servants)
            {
                // Only energy ball entries are cleaned here; ServantMove tasks are not removed by
                // MyStop.
                if (_servant.GetComponent<EnergyBall>() != null)
                {
                    CzfCoroutine _coro;
                    if (dic.TryGetValue(_servant, out _coro))
                    {
                        _servant.RemoveAction(_coro);
                    }
                    _servant.OnMyDestroy -= OnSkillCreatedDestroy;
                    dic.Remove(_servant);
                }
            }
        }
    }

    private Dictionary<SkillCreated, CzfCoroutine> dic = new Dictionary<SkillCreated, CzfCoroutine>();

    List<SkillArrow> targets = new List<SkillArrow>();

    List<SkillServant> servants = new List<SkillServant>();

    private IEnumerator MyTask()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            for (int i = 0; i < targets.Count; i++)
            {
                var a = targets[i];
                if (a.myCollider == null || !servant.CheckInRange(a))
                {
                    targets.RemoveAt(i);
                    servant.RemoveCheck(a);
                    // Stepping i back keeps the element that shifted into slot i from being
                    // skipped.
                    i--;
                }
                else
                {
                    // An arrow named "JS_60030" destroys both this servant and itself, and the
                    // turn below still runs for it this step.
                    if (a.name == "JS_60030")
                    {
                        servant.MyDestroy(servant.owner, true);
                        a.MyDestroy(a.owner, true);
                    }

                    float change;
                    // For a servant whose team is not left, an arrow at or above it turns by
                    // +speed and one below by -speed; for a left team the signs flip.
                    if (servant.GetTeam().left == false)
                    {
                        if (a.transform.position.y >= servant.transform.position.y)
                        {
                            change = speed;
                        }
                        else
                        {
                            change = -speed;
                        }
                    }
                    else
                    {
                        if (a.transform.position.y >= servant.transform.position.y)
                        {
                            change = -speed;
                        }
                        else
                        {
                            change = speed;
                        }
                    }

                    var durable = HashtableTool.GetVal<float>(a.info, "durable", 0);

                    // Example: durable 2 and nertia 4 give normal 0.5, so speed 60 turns 30
                    // degrees per second, or 0.6 per 0.02 step. durable at or above nertia gives
                    // no turn.
                    var normal = 1 - durable / nertia;

                    if (normal < 0)
                    {
                        normal = 0;
                    }

                    var speed2 = change * normal;

                    a.nowSpeed = Quaternion.Euler(0, 0, speed2 * CzfFixedUpdateManager.deltaTime) * a.nowSpeed;
                }
            }

            for (int i = 0; i < servants.Count; i++)
            {
                var a = servants[i];
                // Servants tagged "wind" are judged by hp whatever their range; other servants are
                // only checked for range.
                if (HashtableTool.GetVal<string>(a.info, "tag", null).Contains("wind"))
                {
                    var _hp = HashtableTool.GetVal<float>(a.info, "hp", 0);
                    if (_hp <= hp)
                    {
                        a.MyDestroy(a.owner, true);
                        // With a threshold of 3, hp 2 destroys the entry and drops it. hp 3
                        // destroys the entry and then this servant too, and drops the entry once.
                        // hp 4 keeps the entry for the next step.
                        if (_hp < hp)
                        {
                            servants.RemoveAt(i);
                            i--;
                        }
                    }

                    if (_hp == hp)
                    {
                        servant.MyDestroy(servant.owner, true);
                        servants.RemoveAt(i);
                        i--;
                    }

                }
                else if (!servant.CheckInRange(a))
                {
                    servants.RemoveAt(i);
                    servant.RemoveCheck(a);
                    if (a.GetComponent<EnergyBall>() != null)
                    {
                        CzfCoroutine coro;
                        if (dic.TryGetValue(a, out coro))
                        {
                            a.RemoveAction(coro);
                            dic.Remove(a);
                        }
                        a.OnMyDestroy -= OnSkillCreatedDestroy;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pushes the target sideways at 4 units per second and vertically by upG or downG. That
    /// vertical value is a per-step offset not scaled by deltaTime, and it shrinks by deltaTime
    /// each step. With a 0.02 step, a rising target first moves 0.38 up, and the rise reaches zero
    /// after 20 steps, giving an arc that bends downward.
    /// </summary>
    IEnumerator ServantMove(SkillServant target)
    {
        float time = 0;
        bool isUp;

        Vector2 startSpeed;

        // For a left owner both branches share one speed and differ only in isUp. For a right
        // owner, equal height moves left and down.
        if (servant.owner.left)
        {
            if (servant.transform.position.y < target.transform.position.y)
            {
                startSpeed = new Vector2(-4f, 0);
                isUp = true;
            }
            else
            {
                startSpeed = new Vector2(-4f, 0);
                isUp = false;
            }
        }
        else
        {
            if (servant.transform.position.y < target.transform.position.y)
            {
                startSpeed = new Vector2(4f, 0);
                isUp = true;
            }
            else if (servant.transform.position.y > target.transform.position.y)
            {
                startSpeed = new Vector2(4f, 0);
                isUp = false;
            }
            else
            {
                startSpeed = new Vector2(-4f, 0);
                isUp = false;
            }
        }

        float upG = 0.4f;
        float downG = -0.15f;



        while (true)
        {
            yield return CzfFixedUpdateManager.wait;

            time += CzfFixedUpdateManager.deltaTime;
            upG -= CzfFixedUpdateManager.deltaTime;
            downG -= CzfFixedUpdateManager.deltaTime;

            if (isUp)
            {
                target.transform.position += (Vector3)startSpeed * CzfFixedUpdateManager.deltaTime + upG * Vector3.up;
            }
            else
            {
                target.transform.position += (Vector3)startSpeed * CzfFixedUpdateManager.deltaTime + downG * Vector3.up;
            }

            if (time > 8)
            {
                // After 8 seconds MyDestroy is called on each following step while the coroutine
                // still runs.
                target.MyDestroy(target.owner, true);
            }
        }
    }

    /// <summary>
    /// Moves the target diagonally: x follows the owner's side, and y points up when the target is
    /// above this servant. For a right owner at equal height, speed2 is (1,-1).
    /// </summary>
    IEnumerator EnergyBallMove(SkillServant target)
    {
        Vector3 speed2;
        if (servant.owner.left)
        {
            if (servant.transform.position.y < target.transform.position.y)
            {
                speed2 = new Vector3(1f, 1f, 0);
            }
            else
            {
                speed2 = new Vector3(1f, -1f, 0);
            }
        }
        else
        {
            if (servant.transform.position.y < target.transform.position.y)
            {
                speed2 = new Vector3(-1f, 1f, 0);
            }
            else if (servant.transform.position.y > target.transform.position.y)
            {
                speed2 = new Vector3(-1f, -1f, 0);
            }
            else
            {
                speed2 = new Vector3(1f, -1f, 0);
            }
        }
      

        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Translate with one argument moves in the target's local axes, 2.3*deltaTime per axis
            // each step; a 0.02 step gives 0.046.
            target.transform.Translate(speed2 * 2.3f * CzfFixedUpdateManager.deltaTime);
        }
    }


}
