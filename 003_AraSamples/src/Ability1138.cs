/*
 * Drives a summoned archer servant. Execute hooks the owner's OnAim and the servant's sync-frame
 * event and starts two coroutines: MyAttack fires one arrow every rate seconds, and MyAimAttack,
 * started only on the client that controls the owner, turns aim input into a volley request.
 * Requests go out through servant.syncFrameData under byte key 5 and return through
 * SetSyncFrameData, which fires up to count arrows. The burst is therefore created on receipt, not
 * at aim time. MyStop removes both handlers and stops both coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Ability1138 : AbilityBase
{

    //间隔时间
    float rate;
    //箭的预设
    string arrowId;
    //箭的数量
    int count;
    //箭的随机扰动距离
    float radius;
    //起始偏移
    float offset;


    bool isAim;

    CzfCoroutine attackCoroutine;
    CzfCoroutine aimCoroutine;

    SkillServant servant;


    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        // abilitynumber is 'rate|arrowId|count|radius|offset', and all five fields are required.
        string[] abilityNumber = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = Convert.ToSingle(abilityNumber[0]);
        arrowId = Convert.ToString(abilityNumber[1]);
        count = Convert.ToInt32(abilityNumber[2]);
        radius = Convert.ToSingle(abilityNumber[3]);
        offset = Convert.ToSingle(abilityNumber[4]);
    }


    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is SkillServant)
        {
            servant = (SkillServant)para.target;
            // Each handler is removed before it is added, so repeated executions leave one
            // subscription each.
            servant.owner.OnAim -= MyAim;
            servant.owner.OnAim += MyAim;
            MonoBehaviourTool.StopCzfTask(servant, attackCoroutine);
            MonoBehaviourTool.StopCzfTask(servant, aimCoroutine);
            attackCoroutine = MonoBehaviourTool.StartCzfTask(servant, MyAttack());

            if (FightController.current.CheckMyControl(servant.owner))
            {
              aimCoroutine =  MonoBehaviourTool.StartCzfTask(servant, MyAimAttack());
            }

            servant.OnSetSyncFrameDate -= SetSyncFrameData;
            servant.OnSetSyncFrameDate += SetSyncFrameData;
        }
        else
        {
            Debug.LogError("挂载错误");
        }
    }


    private void SetSyncFrameData(Hashtable ht)
    {
        // Each key is cast to byte during enumeration, so a key of any other type throws on the
        // cast.
        foreach (byte key in ht.Keys)
        {
           if(key == 5)
            {
                Net_ReceiveClick(ht[key]);
            }
        }
    }

    /// <summary>
    /// 发送射箭信息
    /// </summary>
    private void Net_SendClick(int count)
    {
        servant.syncFrameData[(byte)5] = count;
    }


    /// <summary>
    /// 接收射箭数量并进行射箭动作
    /// </summary>
    private void Net_ReceiveClick(object obj)
    {
        var value = ZMethodTool.ChangeType<int>(obj, 0);
        // The received count is capped at count, so a value of 10 with count 3 fires three arrows,
        // and a value of 0 or less fires none.
        value = Mathf.Min(value, count);
       

        for (int i =0; i< value; i++)
        {
            CreatArrow();
        }
    }

    
    IEnumerator MyAttack()
    {
        float time = 0;
        while(true)
        {
           
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            if (time > rate)
            {
                CreatArrow();
                time = 0;
            }
        }
    }

    public void MyAim(Vector2 pos)
    {
        isAim = true;
    }

    IEnumerator MyAimAttack()
    {
        float interval = 0;
        while (true)
        {
            interval += CzfFixedUpdateManager.deltaTime;
          
            yield return CzfFixedUpdateManager.wait;

           // Aim input is latched in isAim and used only once interval passes 0.42 s and the owner
           // is not frozen; until then the flag stays set.
           if(isAim && interval > 0.42f && !servant.owner.status.IsFrozen())
            {
                Net_SendClick(count);
                interval = 0;
                isAim = false;
            }
               
        }
    }


    public void CreatArrow()
    {
        Vector3 startPos = servant.transform.position;
        Vector3 targetPos;
        // offset moves the aim point from the enemy team's down position: +offset on x for a
        // left-side owner and -offset otherwise.
        if (servant.owner.team.left)
        {
            targetPos = servant.owner.team.otherTeam.down.transform.position + new Vector3(offset, 0, 0);
        }
        else
        {
            targetPos = servant.owner.team.otherTeam.down.transform.position + new Vector3(-offset, 0, 0);
        }

        // The same random x shift moves both ends of the path, so it is shifted sideways by up to
        // radius without changing direction.
        float addX = FightController.Rand(-radius,radius);
        startPos += new Vector3(addX, 0, 0);
        targetPos += new Vector3(addX, 0, 0);

        var arrow = SkillArrowManager.current.GetArrow(arrowId, servant.charge, servant.skillId,servant.owner);

        arrow.Init(servant.owner, startPos, targetPos);
        arrow.MyStart(servant.owner);
        if(servant.owner.OnAttackArrow != null)
        {
            servant.owner.OnAttackArrow.Invoke(arrow);
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.owner.OnAim -= MyAim;
            servant.OnSetSyncFrameDate -= SetSyncFrameData;
            MonoBehaviourTool.StopCzfTask(servant, attackCoroutine);
            MonoBehaviourTool.StopCzfTask(servant, aimCoroutine);

        }
    }
}
