/*
 * On start, plays Appearance once and then loops idle, and moves the servant under the parent of
 * its team's map at a fixed local position. It also spawns the uiY_ys02_fx effect under the fight
 * controller, turned 180 degrees about Y when revertImage is set.
 */
using UnityEngine;
using Spine.Unity;

public class Servant_100003_2 : MonoBehaviour
{

     SkillServant servant;
     SkeletonAnimation anima;
    void Awake()
    {
         servant = GetComponent<SkillServant>();
        anima = GetComponentInChildren<SkeletonAnimation>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
    }

    void ServentStart(SkillCreated sc)
    {
        anima.state.SetAnimation(0, "Appearance", false);
        anima.state.AddAnimation(0, "idle", true, 0);
        Team team = servant.GetTeam();
        LoadMap map;
        if (team == FightController.current.teamL)
        {
            map = FightMap.current.loadL;
        }
        else
        {
            map = FightMap.current.loadR;
        }
        // worldPositionStays is false, so the pose set on the next lines is relative to the new
        // parent.
        transform.SetParent(map.transform.parent, false);
        transform.localPosition = new Vector3(12.66f, 2.13f);
        transform.localRotation = Quaternion.identity;

        var ret= ZResTool.instance.CreateEffect("uiY_ys02_fx", FightController.current.transform, Vector3.up * 0);
        if (FightController.current.revertImage)
        {
            ret.transform.Rotate(0, 180, 0);
        }
    }
}
