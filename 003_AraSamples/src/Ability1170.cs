/*
 * Slides a servant sideways at lineSpeed units per second until stopped. MyStart restarts MyMove
 * on the servant, and MyStop ends it.
 */
using UnityEngine;
using System.Collections;

public class Ability1170 : AbilityBase
{
    float lineSpeed;
    SkillServant servant;

    CzfCoroutine coroutine;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] needtoString = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        lineSpeed = System.Convert.ToSingle(needtoString[0]);
    }
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        servant.StopCzfTask(coroutine);
        coroutine = servant.StartCzfTask(MyMove());
    }
    IEnumerator MyMove()
    {
        Vector2 speed;
        // A left-side owner moves toward +x and any other owner toward −x. Assigning to a Vector2
        // drops z, so the step only changes x.
        if (servant.owner.left)
        {
            speed = new Vector3(lineSpeed, 0, 0);
        }
        else
        {
            speed = new Vector3(-lineSpeed, 0, 0);
        }
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            servant.transform.position += (Vector3)speed * CzfFixedUpdateManager.deltaTime;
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
