/*
 * Controls a summoned bird that returns to a start point above a team's down position and then
 * dives at the nearest enemy, over and over. MyStart sets that start point and places the servant
 * there. Execute restarts MyTask from 15 units above the stage centre. MyTask flies back and
 * brakes, picks the nearest enemy, winds up, flies straight at it, brakes again and fills
 * servant.roles with every enemy role. Every timed wait pauses while the servant is frozen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大雕
/// </summary>
public class Ability1139 : AbilityBase
{
    Vector3 startPos;       //起始位置根据
    int createType;         //起始方位 1.己方 2.敌方
    float offsetHeight;     //起始偏移位置
    float attackInterval;   //攻击间隔时间
    float attackMaxSpeed;   //攻击最大速度（攻击时飞行速度）
    float attackReturnAddSpeed; //攻击返回加速速度
    float attackStartTime;      //攻击前动作准备时间


    SkillServant servant;

    CzfCoroutine myTaskC;
    int startCount = 0;     //start次数（用于判定是否需要返回起始位置）
    float lastAttackTime;   //上一次攻击时间

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // Empty fields are dropped. Field 0 is createType, and field 1 is an 'x,y,z' triple of
        // which only z is read, as offsetHeight. Fields 3, 4, 6 and 7 are interval, speed, braking
        // rate and wind-up time; fields 2 and 5 are not read.
        var value = HashtableTool.GetVal<string>(config, "abilitynumber").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        if (value.Length >= 1)
        {
            createType = Convert.ToInt32(value[0]);
        }
        else
        {
            createType = 1;
        }
        // With fewer than two fields, offsetHeight is not assigned and keeps its current value.
        if(value.Length >= 2)
        {
            var pos = value[1].Split(',');
            if(pos.Length >= 3)
            {
                offsetHeight = Convert.ToSingle(pos[2]);
            }
            else
            {
                offsetHeight = 5;
            }
        }
       
        if(value.Length >= 4)
        {
            attackInterval = Convert.ToSingle(value[3]);
        }
        else
        {
            attackInterval = 10;
        }
        if(value.Length >= 5)
        {
            attackMaxSpeed = Convert.ToSingle(value[4]);
        }
        else
        {
            attackMaxSpeed = 5;
        }
        if(value.Length >= 7)
        {
            attackReturnAddSpeed = Convert.ToSingle(value[6]);
        }
        else
        {
            attackReturnAddSpeed = 5;
        }
        if(value.Length >= 8)
        {
            attackStartTime = Convert.ToSingle(value[7]);
        }
        else
        {
            attackStartTime = 2f;
        }
    }
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            // A missing servant is accepted silently when a SkillAffixManager sits above sa;
            // otherwise the error logs the transform path.
            SkillAffixManager skillAffix = sa.GetComponentInParent<SkillAffixManager>();
            if(skillAffix == null)
            {
                Debug.LogError("Ability1139 只能挂载在召唤物上:" + TrasformTool.GetPath(sa.transform));
            }
        }
        else
        {   
            switch (createType)
            {
                case 1:
                    startPos = servant.GetTeam().down.myCollider.bounds.center;
                    break;
                case 2:
                    startPos = servant.GetTeam().otherTeam.down.myCollider.bounds.center;
                    break;
                default:
                    startPos = Vector3.zero;
                    break;
            }
            // Only x of the collider centre is kept: y is zeroed before offsetHeight is added, so
            // the height is absolute, not relative to the down position.
            startPos.y = 0;
            startPos.z = 0;
            startPos.y += offsetHeight;
            servant.transform.position = startPos;
            // lastAttackTime is set one interval in the past, so the first return check already
            // sees a full interval as elapsed.
            lastAttackTime = CzfFixedUpdateManager.time - attackInterval;
        }
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        //当主人攻击时重置状态在天上盘旋一会开始
        if(servant != null && servant.owner != null)
        {
            if(myTaskC != null)
            {
                MonoBehaviourTool.StopCzfTask(servant, myTaskC);
                myTaskC = null;
            }
            // startCount is set to 1 here and MyTask raises it to 2 on entry, so each restart
            // begins with the return flight.
            startCount = 1;
            servant.transform.position = servant.owner.team.stageBase.myCollider.bounds.center + Vector3.up * 15;
            myTaskC = MonoBehaviourTool.StartCzfTask(servant, MyTask);
            servant.AddAction(myTaskC);
        }
    }
    private IEnumerator MyTask()
    {
        startCount++;
        while (true)
        {
            if (startCount > 1)
            {
                startCount = 1;
                Vector2 returnVec = startPos - servant.transform.position;
                float returnDis = Mathf.Pow((Mathf.Pow(returnVec.x, 2) + Mathf.Pow(returnVec.y, 2)), 0.5f);
                returnVec.Normalize();
                // The return is a straight flight at attackMaxSpeed that lasts distance / speed;
                // for example, 10 units at speed 5 take 2 s.
                float returnTime = returnDis / attackMaxSpeed;

                SetServantArm(returnVec);
                while (returnTime > 0)
                {
                    yield return CzfFixedUpdateManager.wait;
                    // A frozen tick yields without spending time or moving, so a freeze lengthens
                    // the flight rather than cutting it short.
                    if (servant.status.IsFrozen()) { continue; }
                    returnTime -= CzfFixedUpdateManager.deltaTime;
                    servant.transform.position += (Vector3)returnVec * attackMaxSpeed * CzfFixedUpdateManager.deltaTime;
                }
                if(CzfFixedUpdateManager.time - attackInterval > lastAttackTime)
                {
                    //没拿到上一次攻击时间代表已返回
                    lastAttackTime = CzfFixedUpdateManager.time;
                }
                //返回时到达攻击返回加速需要的时间
                float returnEndTime = attackMaxSpeed / attackReturnAddSpeed;
                //返回到达减速速度
                Vector2 returnSpeed = returnVec * attackMaxSpeed;
                //加速度
                Vector2 attackEndAddSpeed = new Vector2(-returnSpeed.x / returnEndTime, -returnSpeed.y * 2 / returnEndTime);
                // Braking lasts attackMaxSpeed / attackReturnAddSpeed seconds: x velocity falls
                // linearly to 0 while y velocity turns into its negative. With speed 5, rate 5 and
                // returnVec (0,1), T = 1 s, and velocity (0,5) under acceleration (0,-10) ends at
                // (0,-5), a rise and fall that ends at the starting height.
                while (returnEndTime > 0)
                {
                    yield return CzfFixedUpdateManager.wait;
                    if (servant.status.IsFrozen()) { continue; }
                    returnEndTime -= CzfFixedUpdateManager.deltaTime;
                    returnSpeed += attackEndAddSpeed * CzfFixedUpdateManager.deltaTime;
                    Vector2 lastPos = servant.transform.position;
                    servant.transform.position += (Vector3)(returnSpeed * CzfFixedUpdateManager.deltaTime);
                    Vector2 armVec = (Vector2)servant.transform.position - lastPos;
                    SetServantArm(armVec);
                }

            }
            // servant.roles is emptied before each dive and refilled with all enemy roles only
            // after the dive's braking ends.
            servant.roles.Clear();
            Vector3 attackStartPos = servant.transform.position;
            var role = servant.owner.team.otherTeam.GetNearRole(servant.transform.position);
            // When no enemy is found, the loop waits one tick and searches again; startCount stays
            // at 1, so no return flight is made.
            if(role != null)
            {
                SetServantArm(role.transform.position - attackStartPos);
                float _attackStartTime = attackStartTime;
                Debug.Log("秃鹫扇翅膀准备攻击动画");
                while (_attackStartTime > 0)
                {
                    yield return CzfFixedUpdateManager.wait;
                    if (servant.status.IsFrozen()) { continue; }
                    _attackStartTime -= CzfFixedUpdateManager.deltaTime;
                }
                // The dive aims at the role's harmAble position taken after the wind-up, so it
                // follows movement made during the wind-up; z is dropped.
                Vector3 targetPos = role.harmAble.transform.position;
                Vector3 targetArm = targetPos - servant.transform.position;
                targetPos.z = 0;
                targetArm.z = 0;
                targetArm.Normalize();
                SetServantArm(targetArm);
                //到达攻击位置移动需要的时间
                float dis = Mathf.Pow((Mathf.Pow(targetPos.x - servant.transform.position.x, 2) + Mathf.Pow(targetPos.y - servant.transform.position.y, 2)), 0.5f);
                // Dive time is the flat distance divided by attackMaxSpeed, and Translate moves
                // the servant in world space along a fixed normalized direction.
                float attackTime = dis / attackMaxSpeed;

                while (attackTime > 0)
                {
                    yield return CzfFixedUpdateManager.wait;
                    if (servant.status.IsFrozen()) { continue; }
                    attackTime -= CzfFixedUpdateManager.deltaTime;
                    servant.transform.Translate(targetArm * attackMaxSpeed * CzfFixedUpdateManager.deltaTime, Space.World);
                }
                // After the dive, braking follows the same curve as the return: x velocity goes to
                // zero and y velocity reverses.
                float attackEndTime = attackMaxSpeed / attackReturnAddSpeed;
                Vector2 attackSpeed = targetArm * attackMaxSpeed;

                Vector2 attackEndAddSpeed = new Vector2(-attackSpeed.x / attackEndTime, -attackSpeed.y * 2 / attackEndTime);
                while (attackEndTime > 0)
                {
                    yield return CzfFixedUpdateManager.wait;
                    if (servant.status.IsFrozen()) { continue; }
                    attackEndTime -= CzfFixedUpdateManager.deltaTime;
                    attackSpeed += attackEndAddSpeed * CzfFixedUpdateManager.deltaTime;
                    Vector2 lastPos = servant.transform.position;
                    servant.transform.position +=(Vector3)(attackSpeed * CzfFixedUpdateManager.deltaTime);
                    Vector2 armVec = (Vector2)servant.transform.position - lastPos;
                    SetServantArm(armVec);
                }
                foreach (var rc in servant.owner.team.otherTeam.GetAllRole())
                {
                    if (!servant.roles.Contains(rc))
                    {
                        servant.roles.Add(rc);
                    }
                }

                // Raising startCount to 2 makes the next pass fly back to startPos before diving
                // again.
                startCount++;
            }
            else
            {
                yield return CzfFixedUpdateManager.wait;
            }
        }
    }
    private void SetServantArm(Vector2 armVec)
    {
        // A zero vector is ignored, so the previous facing is kept when the servant did not move.
        if (armVec.Equals(Vector2.zero)) { return; }
        // The angle is negated and wrapped into [0, 360); for example, a GetAngle result of 45
        // becomes -45 and then 315.
        float angle = VectorTool.GetAngle(Vector3.right, (Vector3)armVec);
        angle = -angle;
        if(angle < 0)
        {
            angle += 360;
        }
        // The rotation is rebuilt from Quaternion.identity before any flip. Only angles in (90,
        // 270] then turn the servant 180 degrees about the world up axis, and all other angles
        // keep the rebuilt rotation.
        servant.transform.rotation = QuaternionTool.SetZ(Quaternion.identity, 0);
        if (angle <= 90)
        {

        }       //面朝右上
        else if (angle <= 180 && angle > 90)
        {
            servant.transform.RotateAround(servant.transform.position, Vector3.up, 180);
        } //面朝左上
        else if (angle <= 270 && angle > 180)
        {
            servant.transform.RotateAround(servant.transform.position, Vector3.up, 180);
        } //面朝左下
        else if (angle < 360)
        {
        }     //面朝右下
    }

    /// <summary>
    /// 根据边界返回边界内的点
    /// </summary>
    /// <param name="targetPos"></param>
    /// <param name="bounds"></param>
    /// <returns></returns>
    private Vector3 PosInBounds(Vector3 targetPos, Bounds bounds)
    {
        // x and y are clamped into the bounds separately and z is left as is; a point already
        // inside comes back unchanged.
        if(targetPos.x > bounds.max.x) { targetPos.x = bounds.max.x; }
        else if(targetPos.x < bounds.min.x) { targetPos.x = bounds.min.x; }
        if(targetPos.y > bounds.max.y)
        {
            targetPos.y = bounds.max.y;
        }
        else if(targetPos.y < bounds.min.y)
        {
            targetPos.y = bounds.min.y;
        }
        return targetPos;
    }
}
