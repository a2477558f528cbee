/*
 * Moves a servant and makes it attack from a fixed-step task. Execute starts MyTask on the
 * servant, and each call starts another task. On each tick when the servant is not frozen, the
 * task counts down the attack cooldown and gets the nearest enemy target through the other team's
 * GetNearTarget. It walks toward the target until the target is within attackRange and ahead
 * according to CheckFwd. Once the cooldown is spent it fires count arrows or spawns count
 * servants, chosen by the name prefix of arrackArrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 自动控制召唤物的位移与攻击
/// </summary>
public class AbilityAI : AbilityBase
{
    public int attackWant;
    public float moveSpeed;
    public float attackRate;
    public string arrackArrow;
    public float attackRange;
    public int count;
    private SkillServant servant;
    private MonoBehaviour attackTarget;//进行进攻的目标:弓箭或者建筑物...
    /// <summary>
    /// 读取配置
    /// </summary>
    /// <param name="config"></param>
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] paramArray = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        // Fields are read by position with Convert, so the string needs at least six '|' parts:
        // fewer parts throw IndexOutOfRangeException, and a bad number throws FormatException.
        attackWant = Convert.ToInt32(paramArray[0]);
        moveSpeed = Convert.ToSingle(paramArray[1]);
        attackRate = Convert.ToSingle(paramArray[2]);
        arrackArrow = Convert.ToString(paramArray[3]);
        attackRange = Convert.ToSingle(paramArray[4]);
        count = Convert.ToInt32(paramArray[5]);
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();

        if (servant == null)
        {
            var affix = sa.GetComponentInParent<SkillAffixManager>();
            if (affix == null)
                Debug.LogError("TriggerAI 只能挂载在召唤物上:" + TrasformTool.GetPath(sa.transform));
        }
    }
    /// <summary>
    /// 执行:开启协程
    /// </summary>
    /// <param name="para"></param>
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (servant != null)
            servant.StartCzfTask(MyTask);
    }
    /// <summary>
    /// 获取
    /// </summary>
    /// <param name="index"></param>
    /// <param name="total"></param>
    /// <returns></returns>
    private float GetAngle(int index, int total)
    {
        float maxAngle = 45f;
        float minAngle = 0f;
        // Spreads the indices evenly from 0 to 45 degrees, and a single item gets the middle value
        // of 22.5. Example: total 3 gives 0, 22.5 and 45.
        if (total == 1)
            return (maxAngle + minAngle) / 2;
        return minAngle + (maxAngle - minAngle) / (total - 1) * index;
    }
    /// <summary>
    /// 判断方向
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private bool CheckFwd(Transform target)
    {

        // For a servant on teamL, a target with a larger x counts as ahead; for the other team the
        // target needs a smaller x.
        if (servant.owner.team == FightController.current.teamL)
            return servant.transform.position.x < target.transform.position.x;
        else
            return servant.transform.position.x > target.transform.position.x;
    }
    /// <summary>
    /// 协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator MyTask()
    {
        float attackCD = 0;
        float deltaTime = CzfFixedUpdateManager.deltaTime;
        float sqrMinLen = deltaTime * moveSpeed;
        sqrMinLen *= sqrMinLen;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Frozen ticks also skip the cooldown countdown, so freezing delays the next attack.
            if (servant.status.IsFrozen())
                continue;
            attackCD -= deltaTime;
            if (attackTarget is SkillArrow && ((SkillArrow)attackTarget).isDestory)
                attackTarget = null;
            // A target is kept across ticks only while it is still active; otherwise the nearest
            // one is fetched using attackWant. Roles and servants are replaced by their harmAble,
            // so distance and aim use that component.
            if (attackTarget == null || attackTarget.gameObject == null || !attackTarget.gameObject.activeSelf)
            {
                var tmpTarget = servant.owner.team.otherTeam.GetNearTarget(servant.transform.position, attackWant);
                if (tmpTarget is RoleController)
                    attackTarget = ((RoleController)tmpTarget).harmAble;
                else if (tmpTarget is SkillServant)
                    attackTarget = ((SkillServant)tmpTarget).harmAble;
                else if (tmpTarget is SkillArrow)
                    attackTarget = tmpTarget;
            }
            if (attackTarget == null)
                continue;


            float len = (attackTarget.transform.position - servant.transform.position).magnitude;
            if (moveSpeed > 0)
            {
                // A moving servant closes in while the target is out of range or behind it. The
                // target is dropped after each step, so the nearest one is chosen again on the
                // next tick.
                if (len > attackRange || !CheckFwd(attackTarget.transform))
                {
                    Vector3 targetPos = attackTarget.transform.position;
                    Vector3 vc = targetPos - servant.transform.position;
                    servant.transform.Translate(vc.normalized * deltaTime * moveSpeed, Space.World);
                    attackTarget = null;
                    continue;
                }
            }
            else
            {
                // A stationary servant (moveSpeed 0 or less) simply drops targets that are out of
                // range.
                if (len > attackRange)
                {
                    attackTarget = null;
                    continue;
                }
            }




            if (attackCD > 0f)
            {

            }
            else
            {
                if (servant.OnAttack != null)
                    servant.OnAttack(attackTarget.transform.position);

                // Only the first two characters choose the attack, so the name must be at least
                // two characters long or Substring throws.
                if (arrackArrow.Substring(0, 2) == "JS")
                {
                    // All arrows share one arrowsGroup list and stay inactive until they are
                    // started, so the group is complete before the first arrow runs.
                    List<SkillArrow> arrowGroup = new List<SkillArrow>();
                    List<SkillArrow> createdArrow = new List<SkillArrow>();
                    for (int i = 0; i < count; i++)
                    {
                        SkillArrow tmp = SkillArrowManager.current.GetArrow(arrackArrow, servant.charge, servant.skillId, servant.owner);
                        tmp.Init(servant.owner, servant.attackPos.position, attackTarget.transform.position);
                        tmp.arrowsGroup = arrowGroup;
                        arrowGroup.Add(tmp);
                        createdArrow.Add(tmp);
                        tmp.gameObject.SetActive(false);
                    }
                    for (int i = 0; i < createdArrow.Count; i++)
                    {
                        var arrow = createdArrow[i];

                        if (arrow != null && arrow.gameObject != null)
                            arrow.MyStart(servant.owner);
                        float time = 0f;
                        // Waits until more than 0.1 s of ticks has passed between arrows; with
                        // 0.02 s ticks that is about six ticks. The cooldown does not count down
                        // meanwhile.
                        while (time <= 0.1f)
                        {
                            yield return CzfFixedUpdateManager.wait;
                            time += CzfFixedUpdateManager.deltaTime;
                        }
                    }
                }
                else if (arrackArrow.Substring(0, 2) == "YP")//召唤物
                {
                    for (int i = 0; i < count; i++)
                    {
                        SkillServantManager.current.GetServant(arrackArrow, servant.transform.position, servant.owner, para.charge, para.skillId);
                    }
                }
                // Reset only after the whole volley, so the gap between volleys is attackRate plus
                // the time spent staggering the arrows.
                attackCD = attackRate;
            }
        }
    }
}
