/*
 * Spins a servant without pause about one local axis until stopped. MyStart maps type to the axis
 * and restarts MyRotate on the servant. MyRotate turns the servant every fixed tick, and MyStop
 * ends the task.
 */
using UnityEngine;
using System.Collections;

public class Ability1169 : AbilityBase
{
    float rotateSpeed;
    /// <summary>
    /// 1x 2y 3z
    /// </summary>
    int type;
    Vector3 dir;
    SkillServant servant;

    CzfCoroutine coroutine;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] needtoString = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        type = System.Convert.ToInt32(needtoString[0]);
        rotateSpeed = System.Convert.ToSingle(needtoString[1]);     
    }
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        // A type other than 1–3 leaves dir unchanged, which is zero unless set before, so the
        // servant does not turn.
        switch (type)
        {
            case 1:
                dir = Vector3.right;
                break;
            case 2:
                dir = Vector3.up;
                break;
            case 3:
                dir = Vector3.forward;
                break;
        }
        servant.StopCzfTask(coroutine);
        coroutine = servant.StartCzfTask(MyRotate());
    }
    IEnumerator MyRotate()
    {
        // The configured speed is scaled by a random factor, so a value of 10 becomes 80–140
        // degrees per second.
        rotateSpeed *= FightController.Rand(8f, 14f);
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            servant.transform.Rotate(dir* rotateSpeed* CzfFixedUpdateManager.deltaTime);
        }
    }
    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.StopCzfTask(coroutine);
        }
    }
}
