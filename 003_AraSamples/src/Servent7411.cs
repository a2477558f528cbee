/*
 * Reflects enemy arrows: every MyCollider2D under this servant reports hits to ColliderTrigger.
 * ColliderTrigger takes over an enemy SkillArrow, aims it at the opposing team's role and
 * relaunches it from the next collider in the list. ServentStart enables the colliders and pins
 * the servant to its team's plat at local (12, 10, 0); ServantDestory disables them and clears
 * their handlers.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using DG.Tweening;

public class Servent7411 : MonoBehaviour
{
    SkillServant servant;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
        servant.OnMyDestroy -= ServantDestory;
        servant.OnMyDestroy += ServantDestory;
        // Collected once; the list order decides which collider GetRandom returns.
        myColliders = new List<MyCollider2D>(GetComponentsInChildren<MyCollider2D>());
    }

    List<MyCollider2D> myColliders;
    void ServentStart(SkillCreated sc)
    {
        foreach (var myCollider in myColliders)
        {
            myCollider.used = true;
            // Cleared before adding so a reused servant keeps one handler per collider; the lambda
            // captures its collider so the hit knows where it landed.
            myCollider.OnMyTrigger = null;
            myCollider.OnMyTrigger += (coll) => { ColliderTrigger(myCollider, coll); };
        }
        transform.SetParent(servant.GetTeam().plat);
        transform.localRotation = Quaternion.identity;
        transform.localPosition = new Vector3(12, 10, 0);
    }

    void ServantDestory(SkillCreated sc, RoleController fromRole)
    {
        foreach (var myCollider in myColliders)
        {
            myCollider.used = false;
            myCollider.OnMyTrigger = null;
        }
    }

    void ColliderTrigger(MyCollider2D coll0, MyCollider2D coll)
    {
        if (coll.owner is SkillArrow)
        {
            var skillArrow = (SkillArrow)coll.owner;
            if (skillArrow.GetTeam() == servant.GetTeam())
            {
                return;
            }
            skillArrow.owner = servant.owner;
            if (skillArrow.trail != null)
            {
                skillArrow.trail.gameObject.SetActive(false);
                EffectManager.current.TrailDestory(skillArrow.trail);
                skillArrow.trail = null;
            }
            bool temp;
            temp = skillArrow.myCollider.ignoreLeftFloor;
            // Swaps which floor the arrow ignores, matching its reversed direction.
            skillArrow.myCollider.ignoreLeftFloor = skillArrow.myCollider.ignoreRightFloor;
            skillArrow.myCollider.ignoreRightFloor = temp;
            skillArrow.target = servant.owner.team.otherTeam.GetRole().harmAble.transform.position;
            skillArrow.transform.Rotate(0, 180, 0);
            skillArrow.transform.position = GetRandom(coll0).transform.position;
            skillArrow.MyStop();
            skillArrow.MyStart(servant.owner);
        }
    }

    /// <summary>
    /// Returns the collider after except, wrapping to index 0: with three colliders, 2 gives 0 and
    /// 0 gives 1, and a single collider returns itself.
    /// </summary>
    MyCollider2D GetRandom(MyCollider2D except)
    {
        int n = myColliders.IndexOf(except);
        if(n == myColliders.Count - 1)
        {
            n = 0;
        }
        else
        {
            n++;
        }
        return myColliders[n];
    }
}
