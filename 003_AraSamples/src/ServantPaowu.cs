/*
 * Throws the servant on a gravity arc toward its owner's last target. A fixed-step task asks
 * MathTool for a launch velocity at speed 7 under g 10. If none comes back, it throws at 40
 * degrees instead. It then steps velocity and position every tick, with no exit of its own.
 */
using UnityEngine;
using System.Collections;

public class ServantPaowu : MonoBehaviour
{
    SkillServant servant;
    // Use this for initialization
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= MyStart;
        servant.OnMyStart += MyStart; ;
    }

    void MyStart(SkillCreated sc)
    {
        MonoBehaviourTool.StartCzfTask(this, MyTask());
    }

    IEnumerator MyTask()
    {
        float g = 10;
        float speed = 7;
        Vector2 target = servant.owner.lastTarget;
        var ret = MathTool.ParabolicInitialVelocity(transform.position, target, g, speed);
        Vector2 speed0;

        if (ret == null || ret.Count == 0)
        {
            if (servant.GetTeam().left)
            {
                speed0 = Quaternion.Euler(0, 0, 40) * Vector2.right * speed;
            }
            else
            {
                speed0 = Quaternion.Euler(0, 0, -40) * Vector2.left * speed;
            }
        }
        else
        {
            speed0 = ret[0];
        }

        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            speed0 += Vector2.down * g * CzfFixedUpdateManager.deltaTime;
            // Translate's default self space is used here, so the step follows the object's own
            // axes; with a 0.02 tick, vy drops by 0.2 each tick.
            transform.Translate(speed0 * CzfFixedUpdateManager.deltaTime);
        }
    }
}
