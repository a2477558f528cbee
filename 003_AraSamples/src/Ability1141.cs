/*
 * Controls a summoned servant that repeatedly dives at enemies. MyStart places the servant at a
 * random point around a team's lower collider, raised by offsetHeight, and stores it as startPos.
 * Each Execute adds every opposing role to servant.roles and restarts MyTask on the servant.
 * MyTask loops forever. Each pass after the first flies back toward startPos, then targets a role,
 * winds up, chases a point above that role, hovers there, drains some of its energy and damages
 * it. The drained energy accumulates in getEnergy, and MyStop gives the total to the owner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using LitJson;
using WelviTor;
using PrideNor;
/// <summary>
/// 随机扇出伙伴
/// </summary>
public class Ability1141 : AbilityBase
{
    /// <summary>
    /// Home point. It is set once in MyStart and is also the target of every return flight.
    /// </summary>
    private Vector3 startPos;
    /// <summary>
    /// Selects the anchor in MyStart: 1 is the servant's own team, 2 is the other team, and
    /// anything else is the world origin.
    /// </summary>
    private int createType;
    private int randomAdd;
    private float offsetHeight;
    private float attackMaxSpeed;
    private float attackWaitTime;
    private float attackTopDis;
    private float attackGetEnergy;
    private float attackHurt;
    private float attackReturnAddSpeed;
    private float attackStartTime;
    private float createRandomRange;

    private System.Random random;
    private SkillServant servant;
    private CzfCoroutine myTaskC;

    /// <summary>
    /// Total energy drained from enemies since MyStart. It is refunded to the owner in MyStop.
    /// </summary>
    private float getEnergy;
    /// <summary>
    /// Counts MyTask starts and completed attack passes. A value above 1 at the top of the loop
    /// means a return flight comes first. Since it is never lowered below 1, a restarted task also
    /// begins by returning.
    /// </summary>
    private int startCount;
    public Ability1141()
        : base()
    {
       
    }

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // RemoveEmptyEntries drops blank fields, so "1||…" shifts every later field down one
        // index. Fields: 0 createType, 1 seed offset, 2 an "x,y,z" vector of which only z is used
        // as height, 5 max speed, 6 hover time, 7 height above target, 8 energy share, 9 damage,
        // 11 return deceleration, 12 windup time, 13 scatter range.
        string[] arr = HashtableTool.GetVal<System.String>(config, "abilitynumber").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        if(arr.Length >= 1)
        {
            createType = System.Convert.ToInt32(arr[0]);
        }
        else
        {
            createType = 1;
        }
        if(arr.Length >= 2)
        {
            randomAdd = System.Convert.ToInt32(arr[1]);
        }
        else
        {
            randomAdd = 0;
        }
        if (arr.Length >= 3)
        {
            string[] arrOffsetVec = arr[2].Split(',');
            if(arrOffsetVec.Length >= 3)
            {
                offsetHeight = System.Convert.ToSingle(arrOffsetVec[2]);
            }
            else
            {
                offsetHeight = 5f;
            }
        }

        // If arr has fewer than 3 fields, offsetHeight is never assigned here and keeps its
        // previous value, 0 on a fresh instance.
        if(arr.Length >= 6)
        {
            attackMaxSpeed = System.Convert.ToSingle(arr[5]);
        }
        else
        {
            attackMaxSpeed = 20f;
        }
        if(arr.Length >= 7)
        {
            attackWaitTime = System.Convert.ToSingle(arr[6]);
        }
        else
        {
            attackWaitTime = 2f;
        }
        if(arr.Length >= 8)
        {
            attackTopDis = System.Convert.ToSingle(arr[7]);
        }
        else
        {
            attackTopDis = 2f;
        }
        if(arr.Length >= 9)
        {
            attackGetEnergy = System.Convert.ToSingle(arr[8]);
        }
        else
        {
            attackGetEnergy = 0.05f;
        }
        if(arr.Length >= 10)
        {
            attackHurt = System.Convert.ToSingle(arr[9]);
        }
        else
        {
            attackHurt = 10f;
        }
        if(arr.Length >= 12)
        {
            attackReturnAddSpeed = System.Convert.ToSingle(arr[11]);
        }
        else
        {
            // The default deceleration equals the max speed, so the end of a return takes
            // attackMaxSpeed / attackReturnAddSpeed = 1 second.
            attackReturnAddSpeed = attackMaxSpeed;
        }
        if(arr.Length >= 13)
        {
            attackStartTime = System.Convert.ToSingle(arr[12]);
        }
        else
        {
            attackStartTime = 2f;
        }
        if(arr.Length >= 14)
        {
            createRandomRange = System.Convert.ToSingle(arr[13]);
        }
        else
        {
            createRandomRange = 4f;
        }
    }
    public override void MyStart()
    {
        base.MyStart();
        // The seed is the current frame count plus randomAdd, so the scatter depends only on those
        // two values.
        random = new System.Random(FightController.current.frameCount + randomAdd);
        servant = sa.GetComponentInParent<SkillServant>();
        getEnergy = 0;
        // Without a servant, an error is logged only when no SkillAffixManager is found either. In
        // both cases startPos is left unset.
        if (servant == null)
        {
                //召唤物出现层级过高可能会被其他层级的删掉，只能找召唤者脚本做判断
            SkillAffixManager sam = sa.GetComponentInParent<SkillAffixManager>();
            if(sam == null)
            {
                Debug.LogError("Ability1141 只能挂载在召唤物上:" + TrasformTool.GetPath(sa.transform));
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
            // Only the x of the collider centre is kept. The home point sits at height
            // offsetHeight on the z = 0 plane.
            startPos.y = 0f;
            startPos.z = 0f;
            startPos.y += offsetHeight;

            // Example: a range of 4 gives val 400. Next(-400, 400) returns -400 to 399, so x and y
            // each shift independently by -4.00 to 3.99.
            int val = (int)(createRandomRange*100);
            startPos.x += random.Next(-val, val)/100f;
            startPos.y += random.Next(-val, val) / 100f;
            servant.transform.position = startPos;
        }
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if(servant != null && servant.owner != null)
        {
            // The Contains check keeps each opposing role in servant.roles only once, however
            // often Execute fires.
            foreach(RoleController role in servant.owner.team.otherTeam.GetAllRole())
            {
                if(!servant.roles.Contains(role))
                {
                    servant.roles.Add(role);
                }
            }
            // The previous task is stopped first, so only one MyTask moves the servant at a time.
            if (myTaskC != null)
            {
                MonoBehaviourTool.StopCzfTask(servant, myTaskC);
                myTaskC = null;
            }
            myTaskC = MonoBehaviourTool.StartCzfTask(servant, MyTask);
            servant.AddAction(myTaskC);
        }
        
    }
    private  IEnumerator MyTask()
    {
        startCount++;
        while (true)
        {
            //开始返回
            if(startCount > 1)
            {
                startCount = 1;
                Vector2 returnVec = startPos - servant.transform.position;
                //希望返回速度为attackMaxSpeed
                float returnDis = Mathf.Pow(Mathf.Pow(returnVec.x, 2) + Mathf.Pow(returnVec.y, 2), 0.5f);
                returnVec.Normalize();
                float returnTime = returnDis / attackMaxSpeed;

                SetServantArm(returnVec);
                while(returnTime > 0f)
                {
                    yield return CzfFixedUpdateManager.wait;
                    // A frozen tick neither counts down nor moves, so freezing pauses the flight
                    // instead of shortening it.
                    if (servant.status.IsFrozen())
                    {
                        continue;
                    }
                    returnTime -= CzfFixedUpdateManager.deltaTime;
                    servant.transform.position += (Vector3)returnVec * attackMaxSpeed * CzfFixedUpdateManager.deltaTime;
                }
                float returnEndTime = attackMaxSpeed / attackReturnAddSpeed;
                Vector2 returnSpeed = returnVec * attackMaxSpeed;
                // Over the window, the x velocity falls to zero while the y velocity is reduced
                // twice as fast and ends at its reverse. Net y travel is therefore about zero, but
                // x carries on past startPos by roughly vx·T/2; with speed 20 along x and T 0.5 s,
                // that is about 5 units.
                Vector2 attackEndAddSpeed = new Vector2(-returnSpeed.x / returnEndTime, -returnSpeed.y * 2 / returnEndTime);
                while (returnEndTime > 0f)
                {
                    yield return CzfFixedUpdateManager.wait;
                    if (servant.status.IsFrozen())
                    {
                        continue;
                    }
                    returnEndTime -= CzfFixedUpdateManager.deltaTime;
                    returnSpeed += (attackEndAddSpeed * CzfFixedUpdateManager.deltaTime);

                    Vector2 lastPos = servant.transform.position;
                    servant.transform.position += (Vector3)(returnSpeed * CzfFixedUpdateManager.deltaTime);
                    // Facing follows the actual step taken, because the velocity changes direction
                    // during deceleration.
                    Vector2 armVec = (Vector2)servant.transform.position - lastPos;
                    SetServantArm(armVec);
                }
            }
            Vector3 attackStartPos = servant.transform.position;
            // The target comes from GetNearRole for the servant's current position.
            RoleController role = servant.owner.team.otherTeam.GetNearRole(servant.transform.position);
            // The servant aims at a point attackTopDis above the target, not at the target itself.
            Vector3 targetPos = role.transform.position + attackTopDis * Vector3.up;
            Vector3 targetArm = targetPos - servant.transform.position;
            float targetDis = Vector3.Magnitude(targetArm);

            // The servant faces the target during the windup. The Vector2 casts drop z.
            SetServantArm((Vector2)role.transform.position - (Vector2)attackStartPos);

            float _attackStartTime = attackStartTime;
            Debug.Log("渡鸦扇翅膀准备攻击动画");
            while (_attackStartTime > 0f)
            {
                yield return CzfFixedUpdateManager.wait;
                if (servant.status.IsFrozen())
                {
                    continue;
                }
                _attackStartTime -= CzfFixedUpdateManager.deltaTime;
            }

            // The aim point is recomputed every tick, so a moving target is tracked. The loop ends
            // once the remaining distance after this tick's step is 3 or less. Each step is capped
            // at the remaining distance, so it never overshoots.
            while (targetDis > 3f)
            {

                yield return CzfFixedUpdateManager.wait;
                if (servant.status.IsFrozen())
                {
                    continue;
                }
                targetPos = role.transform.position + attackTopDis * Vector3.up;
                targetArm = targetPos - servant.transform.position;
                targetDis = Vector3.Magnitude(targetArm);
                float moveDis = attackMaxSpeed * CzfFixedUpdateManager.deltaTime;
                if(moveDis > targetDis)
                {
                    moveDis = targetDis;
                }
                targetDis -= moveDis;
                SetServantArm(targetArm.normalized);
                servant.transform.position += targetArm.normalized * moveDis;
            }
            //变换到最近向量
            Vector3 nowArm = servant.transform.right;
            nowArm.y = 0f;
            SetServantArm(nowArm.normalized);
            //停顿
            float _attackWaitTime = attackWaitTime;
            // Unlike the other phases, the hover has no frozen check. Each tick closes 30% of the
            // gap: a 10-unit gap becomes 7, then 4.9.
            while (_attackWaitTime > 0f)
            {
                yield return CzfFixedUpdateManager.wait;
                _attackWaitTime -= CzfFixedUpdateManager.deltaTime;
                servant.transform.position = Vector3.Lerp(servant.transform.position, role.transform.position + Vector3.up * attackTopDis, 0.3f);
            }
            //火动一波
            float count = Mathf.Ceil(role.energy * attackGetEnergy);
            FightController.current.ChangeEnergy(role, -count, true);
            getEnergy += count;
            Canvas workCanvas = FightController.current.beforeCanvas;
            Vector3 energyPos = TrasformTool.WorldPostionToCanvas(role.harmAble.harmPos.position, workCanvas);
            NumColor color = NumColor.gray;
            CzfSingleton<HarmNumberManager>.current.ShowNums(count.ToString(), workCanvas.transform, energyPos, color);
            
            //伤害一波
            role.harmAble.Harm(attackHurt,servant);
            // Raising the counter makes the next pass start with a return flight to startPos.
            startCount++;
        }
    }
    public override void MyStop()
    {
        base.MyStop();
        // getEnergy only grows inside MyTask, which needs a servant, so servant is set whenever
        // this branch runs.
        if(getEnergy > 0)
        {
            RoleController owner = servant.owner;
            FightController.current.ChangeEnergy(owner, getEnergy, true);



            Canvas workCanvas = FightController.current.beforeCanvas;
            Vector3 energyPos = TrasformTool.WorldPostionToCanvas(owner.harmAble.harmPos.position, workCanvas);
            NumColor color = NumColor.gray;
            CzfSingleton<HarmNumberManager>.current.ShowNums(getEnergy.ToString(), workCanvas.transform, energyPos, color);
        }
    }
    private void SetServantArm(Vector2 armVec)
    {
        // A zero vector has no direction, so the current facing is kept.
        if(armVec.Equals(Vector2.zero))
        {
            return;
        }
        // The angle is negated and wrapped into [0, 360). After a reset to identity, angles in
        // (90, 270] turn the servant 180° around world Y and all others keep the default facing.
        // For example, an arm of (-1, 0) gives 180 and flips.
        float zAngle = VectorTool.GetAngle(Vector2.right, armVec);
        zAngle = -zAngle;
        if (zAngle < 0)
        {
            zAngle += 360;
        }
        servant.transform.rotation = QuaternionTool.SetZ(Quaternion.identity, 0f);
        //默认方向正向等同于0
        if (zAngle <= 90)
        {

        }
        else if (zAngle <= 180 && zAngle > 90)
        {
            servant.transform.RotateAround(servant.transform.position, Vector3.up, 180);
        }
        else if (zAngle <= 270 && zAngle > 180)
        {
            servant.transform.RotateAround(servant.transform.position, Vector3.up, 180);
        }
        else if (zAngle < 360)
        {
        }
    }

    /// <summary>
    /// Clamps x and y into the box independently; z is returned unchanged.
    /// </summary>
    private Vector3 PosInBounds(Vector3 targetPos, Bounds bounds)
    {
        if(targetPos.x > bounds.max.x)
        {
            targetPos.x = bounds.max.x;
        }
        else if(targetPos.x < bounds.min.x)
        {
            targetPos.x = bounds.min.x;
        }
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
