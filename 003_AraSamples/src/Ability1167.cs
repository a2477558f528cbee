/*
 * Fires volleys of arcing arrows from a role's last arrow position to its last target. Execute
 * gets the RoleController from the event target and starts MyTask on the fight controller. Every
 * shotIntervalTime, MyTask calls Shot once per line. Shot takes a pooled arrow and gives it an
 * OnFly callback that moves it along a quadratic Bezier curve. All arrows of one volley share one
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Ability1167 : AbilityBase
{
    public int shotCount;//发射箭矢的个数
    public float shotIntervalTime;//每次发射箭矢的时间间隔
    public string shotArrowID;//需要发射的箭的id
    /// <summary>
    /// 发射几条线
    /// </summary>
    public int arrowCount;
    /// <summary>
    /// 首条线距离中点偏移量
    /// </summary>
    public float startOffset;
    /// <summary>
    /// 每多一条线，偏移量
    /// </summary>
    public float everyOffset;
    /// <summary>
    /// 箭矢飞行速度
    /// </summary>
    public float speed;
    RoleController role;
    
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] needtoString = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        needtoString.GetNextElement(out shotCount, 1)
                    .GetNextElement(out shotIntervalTime, 1f)
                    .GetNextElement(out shotArrowID, "null")
                    .GetNextElement(out arrowCount, 2)
                    .GetNextElement(out startOffset, 2f)
                    .GetNextElement(out everyOffset, 2f)
                    .GetNextElement(out speed, 15f);

    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // MyTask and Shot both read this field, so a later Execute changes the role that any
        // running volley uses.
        role = para.target.GetComponentInParent<RoleController>();
        if (role == null)
        {
            Debug.LogError("目标错误");
            return;
        }
        FightController.current.StartCzfTask(MyTask(para.charge,para.skillId));
    }
    IEnumerator MyTask(float charge,int skillId)
    {
        Vector3 bornPos;
        // bornPos is the stand position on the opposite side, which is the right side for a
        // left-side role. It is used only to work out the flight time.
        if (role.left)
        { bornPos = FightMap.current.rightRolePos.transform.position; }
        else
        { bornPos = FightMap.current.leftRolePos.transform.position; }
        int allShotCount = 0;
        // Because the counter starts at the interval, the first tick passes the check and the
        // first volley fires at once.
        float lastShotTime = shotIntervalTime;//首次让其发射
        while (allShotCount < shotCount)
        {
            yield return CzfFixedUpdateManager.wait;
            lastShotTime += CzfFixedUpdateManager.deltaTime;
            if (lastShotTime < shotIntervalTime)
            { continue; }
            lastShotTime = 0f;
            allShotCount++;
            Vector3 lastArrowPos = role.lastArrowPos;
            Vector3 lastTarget = role.lastTarget;
            Vector3 center = (lastTarget + lastArrowPos) / 2f;
            List<SkillArrow> arrowsGroup = new List<SkillArrow>();
            // shotSpeed is the chord length divided by the bornPos distance, times speed, so time
            // reduces to that distance over speed. With a distance of 10 and speed 15, every
            // volley lands in about 0.67 s, whatever the target distance.
            float shotSpeed = (lastArrowPos - lastTarget).magnitude / (lastArrowPos - bornPos).magnitude * speed;
            float time = (lastTarget - lastArrowPos).magnitude / shotSpeed;
            for (int i = 0; i < arrowCount; i++)
            {
                Vector3 _centerPos = center + startOffset * Vector3.up + i * everyOffset * Vector3.up;
                Shot(lastArrowPos, _centerPos, lastTarget,charge,skillId,arrowsGroup,time);
            }
        }
    }
    void Shot(Vector3 startPos, Vector3 centerPos, Vector3 endPos,float charge,int skillId, List<SkillArrow> arrowsGroup,float time)
    {
        Vector3 _startPos = startPos;
        Vector3 _centerPos = centerPos;
        Vector3 _endPos = endPos;
        Vector3 movePos = Vector3.zero;
        float nowTime = 0f;
        float _time = time;
        SkillArrow arrow = SkillArrowManager.current.GetArrow(shotArrowID, charge,skillId,role);
        arrow.Init(role,_startPos, _endPos);
        arrow.arrowsGroup = arrowsGroup;
        arrow.arrowsGroup.Add(arrow);
        arrow.OnFly = (arg1, arg2) =>
        {
            nowTime += CzfFixedUpdateManager.deltaTime;
            // k is not clamped, so once nowTime passes _time the arrow keeps following the same
            // curve beyond endPos.
            float k = nowTime / _time;
            float a = (1f - k) * (1f - k);
            float b = (1f - k) * k;
            float c = k * k;
            movePos = a * _startPos + 2f * b * _centerPos + c * _endPos;
            Vector3 moveDir = (movePos - arrow.transform.position);
            // Speed is this step's displacement divided by deltaTime, so the next line lands
            // exactly on movePos.
            arrow.nowSpeed = moveDir.magnitude / CzfFixedUpdateManager.deltaTime * moveDir.normalized;
            arrow.transform.position += (Vector3)arrow.nowSpeed * CzfFixedUpdateManager.deltaTime;
            arrow.transform.right = arrow.nowSpeed;
            return arrow.nowSpeed.magnitude * CzfFixedUpdateManager.deltaTime;
        };
        arrow.MyStart(arrow.owner, false);
    }
}
