/*
 * When its RoleController raises OnMyStart, this component starts a task on CzfFixedUpdateManager.
 * The task waits waitTime seconds of fixed-step time, then spawns startEffectName through
 * EffectManager, parented to this transform and placed at its position.
 */
using UnityEngine;
using System.Collections;

public class RoleStartGameEffect : MonoBehaviour
{
    public string startEffectName;
    RoleController roleController;
    public float waitTime = 1;

    void Awake()
    {//CS角色都生成完毕
        roleController = GetComponent<RoleController>();
        if (roleController)
        {
            roleController.OnMyStart += RoleController_OnMyStart;
        }
    }

    //游戏开始播放角色特效
    void RoleController_OnMyStart()
    {
        MonoBehaviourTool.StartCzfTask(CzfFixedUpdateManager.current, PlayEffect());
    }

    IEnumerator PlayEffect()
    {
        float nowTime = 0;
        // Time is summed from the fixed-step deltaTime, so the wait follows that clock. A waitTime
        // of 0 or less spawns on the first step.
        while (nowTime < waitTime)
        {
            yield return CzfFixedUpdateManager.wait;
            nowTime += CzfFixedUpdateManager.deltaTime;
        }
        FightEffect fightEffect = EffectManager.current.CreateEffect(startEffectName, Vector3.zero, Quaternion.identity, transform, false);
        fightEffect.transform.position = transform.position;
    }
}
