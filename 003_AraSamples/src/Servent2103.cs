/*
 * Animates a servant that reacts to its owner's attacks: each attack is counted by RoleAttack and
 * starts a CycleTask. CycleTask pulses the scale from 1.5 back to 1 and spins trans1 and trans2 in
 * opposite directions for one second. ServentStart resets the count and pose, hooks the owner's
 * OnAttack and plays a DOTween scale-in from 10 to 1 over 0.5 seconds; ServantDestory unhooks it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Servent2103 : MonoBehaviour
{
    public Transform trans1;
    public Transform trans2;

    SkillServant servant;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
        servant.OnMyDestroy -= ServantDestory;
        servant.OnMyDestroy += ServantDestory;
    }

    int attackCount;

    void ServentStart(SkillCreated sc)
    {
        attackCount = 0;
        trans1.rotation = Quaternion.identity;
        trans2.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        servant.owner.OnAttack -= RoleAttack;
        servant.owner.OnAttack += RoleAttack;

        transform.localScale = Vector3.one * 10;
        transform.DOScale(1, 0.5f);
    }

    void ServantDestory(SkillCreated sc, RoleController fromRole)
    {
        servant.owner.OnAttack -= RoleAttack;
    }

    void RoleAttack(Skill skill, Vector2 target)
    {
        attackCount++;
        MonoBehaviourTool.StartCzfTask(this, CycleTask());
    }

    IEnumerator CycleTask()
    {
        float totalTime = 1;
        float time = 0;
        // On the third attack the servant is destroyed, though this pulse still runs.
        if (attackCount >= 3)
        {
            servant.MyDestroy(servant.owner);
        }
        transform.localScale = Vector3.one * 1.5f;
        while (time <= totalTime)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            // The angle is 720 * sin(time) degrees, about 606 at time 1, mirrored for trans2.
            trans1.rotation = Quaternion.Euler(0, 0, 720 * Mathf.Sin(time));
            trans2.rotation = Quaternion.Euler(0, 0, -720 * Mathf.Sin(time));
            transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1, time / totalTime);
        }
    }
}
