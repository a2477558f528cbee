/*
 * Knocks enemy roles upward at an angle, damages them, and moves them under gravity until they
 * land on a stage surface. Execute passes each target to MyTrigger. The first Execute also starts
 * one shared timer, which counts up to useTime, and later triggers are ignored once it gets there.
 * MyTrigger stores each role's launch velocity in roleSpeeds for that role's MyTask to read.
 * MyStart must run before Execute because MyTrigger reads the owner's team through mySkillServant.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 砸地
/// </summary>
public class Ability1109 : AbilityBase
{
    public float useTime;
    public float moveTime;
    public float damage;
    public float G;
    public float ang = 0;
    public float height=0;
    Vector3 speed = Vector3.zero;
    Dictionary<RoleController, Vector3> roleSpeeds = new Dictionary<RoleController, Vector3>();
    private bool timerStarted;
    private float timer1;
    private float coolTimer;
    private float tempAllMoveTime;
    SkillServant mySkillServant;
    RoleController owner;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // The config string holds six '|'-separated numbers, read in the order useTime, moveTime,
        // damage, G, ang, height.
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        useTime = System.Convert.ToSingle(nums[0]);
        moveTime = System.Convert.ToSingle(nums[1]);
        damage = System.Convert.ToSingle(nums[2]);
        G = System.Convert.ToSingle(nums[3]);
        ang = System.Convert.ToSingle(nums[4]);
        height = System.Convert.ToSingle(nums[5]);
    }

    public override void MyStart()
    {
        base.MyStart();
        mySkillServant = sa.GetComponentInParent<SkillServant>();
        if (mySkillServant == null)
        {
            Debug.Log("错误的挂载");
        }
        owner = mySkillServant.owner;
    }


    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        RoleController role;
        if (para.target is RoleController)
        {
            role = para.target as RoleController;
            MyTrigger(role);
        }
        else
        {
            throw new System.Exception("目标错误");
        }
      
        // Only the first Execute starts the timer. It runs on that first target, and MyTrigger
        // reads timer1 on every later call.
        if (!timerStarted)
        {
            timerStarted = true;
            role.StartCzfTask(MyTimeTask());
        }
    }

    private void MyTrigger(RoleController role)
    {
        // After the shared timer reaches useTime, any further target is skipped.
        if (timer1>=useTime)
        {
            Debug.Log("左右失效");
            return;
        }
        if (role.team==mySkillServant.owner.team)
        {
            return;
        }
        if (role.status.IsFrozen())
        {
            return;
        }
        
        // The launch vector is (0, height) rotated about z, which leans it sideways. With ang = 30
        // and height = 10, rotating by -ang gives about (5, 8.66), and rotating by +ang gives
        // about (-5, 8.66). For a left-team role to the right of the servant, the push goes toward
        // +x. For the other team on the same side, it goes toward -x. A role at the same x goes
        // straight up.
        if (role.team.left)
        {
            if (role.transform.position.x> mySkillServant.transform.position.x)
            {
                speed = Quaternion.Euler(0, 0, -ang) *new Vector3(0, height);
            }
            else if (role.transform.position.x < mySkillServant.transform.position.x)
            {
                speed = Quaternion.Euler(0, 0, ang)*new Vector3(0, height);
            }
            else
            {
                speed = Quaternion.Euler(0, 0, 0) * new Vector3(0, height);
            }
        }
        else
        {
            if (role.transform.position.x > mySkillServant.transform.position.x)
            {
                speed = Quaternion.Euler(0, 0, ang) * new Vector3(0, height);
            }
            else if (role.transform.position.x < mySkillServant.transform.position.x)
            {
                speed = Quaternion.Euler(0, 0, -ang) * new Vector3(0, height);
            }
            else
            {
                speed = Quaternion.Euler(0, 0, 0) * new Vector3(0, height);
            }
           
        }

        Damage(role);
        // The velocity is stored per role so that MyTask can pick it up. MyTask removes the entry
        // when it ends.
        roleSpeeds[role] = speed;
        role.StartCzfTask(MyTask(role));
    }

    void Damage(RoleController role)
    {
        if (damage > 0)
        {
            var harm = role.harmAble;
            if (harm != null)
            {
                harm.Harm(damage, mySkillServant);
            }
        }
    }

    IEnumerator MyTimeTask()
    {
        // The loop stops once timer1 passes useTime, and timer1 keeps its final value.
        while (timer1 <=useTime)
        {
            yield return CzfFixedUpdateManager.wait;
            timer1 += CzfFixedUpdateManager.deltaTime;
        }
    }

    IEnumerator MyTask(RoleController role)
    {
        Vector3 roleSpeed = roleSpeeds[role];
        // This entry keeps the role frozen while it is in the air. It is removed at the end of the
        // task, and MyTrigger skips any role that is already frozen.
        role.status.frozen.Add(true);
        // The loop runs over an array copy of the team's servants while the ones tagged "sight"
        // are destroyed.
        SkillServant[] ss = role.team.servants.ToArray();
        foreach (var VARIABLE in ss)
        {
            if (VARIABLE.myTag.Contains("sight"))
            {
                VARIABLE.MyDestroy(VARIABLE.owner);
            }
        }
        // If this client does not control the role, the flight loop is skipped, so the freeze and
        // the stored velocity are cleared at once.
        if (FightController.current.CheckMyControl(role))
        {
            while (true)
            {
                yield return CzfFixedUpdateManager.wait;
                coolTimer += CzfFixedUpdateManager.deltaTime;
                tempAllMoveTime += CzfFixedUpdateManager.deltaTime;
                // If control is lost during the flight, the timers keep running but the role stops
                // moving. The loop only ends by landing.
                if (FightController.current.CheckMyControl(role))
                {
                    roleSpeed += Vector3.down * G * CzfFixedUpdateManager.deltaTime;
                    role.transform.localPosition += roleSpeed * CzfFixedUpdateManager.deltaTime;
                    //向下移动时进行着地和穿透检测
                    if (roleSpeed.y < 0)
                    {
                        // The probe distance is twice this step's fall, with a minimum of 0.3. For
                        // example, a speed of y = -20 with a deltaTime of 0.02 gives 0.8.
                        float st = Mathf.Max(-roleSpeed.y * CzfFixedUpdateManager.deltaTime * 2, 0.3f);
                        var me = role.team.CheckStage(role.transform.position, st);
                        if (me != null)
                        {
                            // The role snaps onto the collider top only when it is within the
                            // probe distance of it, and break then ends the flight.
                            if (Mathf.Abs(role.transform.position.y - me.myCollider.bounds.max.y) < st)
                            {
                                role.transform.position = VectorTool.SetY(role.transform.position, me.myCollider.bounds.max.y);
                                break;
                            }
                        }
                    }
                }
            }

        }

        role.status.frozen.Remove(true);
        roleSpeeds.Remove(role);
    }


    public override void MyStop()
    {
        base.MyStop();

    }
}
