/*
 * Places a field on its team's map and gives a YP_100004_3 servant to each living member of that
 * team. A fixed-step task rescans the team every 20 ticks, so members who appear later are covered
 * too. The roles set limits each role to one grant. buffs keeps what was created, so
 * ServantDestory can stop the task and destroy every grant still present.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Servant_100004_2 : MonoBehaviour
{
    public GameObject sprite01;
    public GameObject sprite02;
    SkillServant servant;
    CzfCoroutine task;
    Team team;
    List<SkillServant> buffs = new List<SkillServant>();
    HashSet<RoleController> roles = new HashSet<RoleController>();
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
        servant.OnMyDestroy -= ServantDestory;
        servant.OnMyDestroy += ServantDestory;
    }

    void ServentStart(SkillCreated sc)
    {
        // Both collections are emptied on each start, so a reused object begins with no grants.
        buffs.Clear();
        roles.Clear();
        team = servant.GetTeam();
        // sprite01 shows when the servant's team is the player-controlled role's team; sprite02
        // shows otherwise.
        if (team == FightController.current.roleController.team)
        {
            sprite01.SetActive(true);
            sprite02.SetActive(false);
        }
        else
        {
            sprite01.SetActive(false);
            sprite02.SetActive(true);
        }
        LoadMap map;
        if (team == FightController.current.teamL)
        {
            map = FightMap.current.loadL;
        }
        else
        {
            map = FightMap.current.loadR;
        }
        transform.SetParent(map.transform.parent, false);
        transform.position = map.transform.position;
        transform.localRotation = Quaternion.identity;

        task = MonoBehaviourTool.StartCzfTask(this, MyTask());

        var ret= ZResTool.instance.CreateEffect("uiY_ys01_fx", FightController.current.transform, Vector3.up * 0);
        if (FightController.current.revertImage)
        {
            ret.transform.Rotate(0, 180, 0);
        }
    }

    void ServantDestory(SkillCreated sc, RoleController fromRole)
    {
        MonoBehaviourTool.StopCzfTask(this, task);
        foreach (var item in buffs)
        {
            if (item != null)
            {
                item.MyDestroy(servant.owner, true);
            }
        }
    }

    IEnumerator MyTask()
    {
        float t = 20;
        while (true)
        {
            foreach (var item in team.roles.Values)
            {
                if (item != null)
                {
                    if (item.death == false)
                    {
                        // Roles stay in the set after death, so a role is granted at most once per
                        // start.
                        if (roles.Contains(item) == false)
                        {
                            roles.Add(item);
                            var ret = SkillServantManager.current.ServantAddToTarget("YP_100004_3", servant.owner, item, servant.charge, servant.skillId);
                            buffs.Add(ret);
                        }

                    }
                }
            }
            // With t at 20, the loop waits 20 fixed ticks between scans.
            for (int i = 0; i < t; i++)
            {
                yield return CzfFixedUpdateManager.wait;
            }
        }
    }


}
