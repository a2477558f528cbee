/*
 * Ties a target role to the owner of the SkillCreated above this ability. The role loses control,
 * takes the owner's netCodeType, and every fixed step gets the owner's speed with the opposite
 * sign. It also calls Jump2 whenever the owner jumps. MyStop unhooks the jump handler and restores
 * control, the saved netCodeType and a zero speed.
 */
using System.Collections;
using UnityEngine;
//跳双
public class Ability1052 : AbilityBase
{
    RoleController role;
    RoleController owner;
    bool started;
    int netCode;
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (started) { Debug.LogError("重复启动!"); return; }
        started = true;
        role = para.target.GetComponentInParent<RoleController>();
        if (role == null) { Debug.Log("错误的目标"); return; }
        var sc = sa.GetComponentInParent<SkillCreated>();
        if (sc == null) { Debug.Log("错误的挂载"); role = null; return; }
        owner = sc.owner;
        // Removing the handler before adding it keeps a single subscription if it was already
        // attached.
        owner.roleTrans.OnJump -= Jump;
        owner.roleTrans.OnJump += Jump;
        role.status.cantControl.Add(true);
        netCode = role.roleTrans.netCodeType;
        role.roleTrans.netCodeType = owner.roleTrans.netCodeType;
        sa.StartCzfTask(MyTask());
    }

    public override void MyStop()
    {
        base.MyStop();
        if (owner != null) owner.roleTrans.OnJump -= Jump;
        if (role != null)
        {
            role.status.cantControl.Remove(true);
            role.roleTrans.speed = 0;
            role.roleTrans.netCodeType = netCode;
            role.roleTrans.GetStatus();
        }
    }

    IEnumerator MyTask()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            role.roleTrans.speed = -owner.roleTrans.speed;
        }
    }

    void Jump(RoleTransform r)
    {
        if(role!=null)
        {
            role.roleTrans.Jump2();
        }
    }
}
