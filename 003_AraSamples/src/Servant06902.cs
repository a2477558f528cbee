/*
 * Launches the servant on a gravity arc toward a point near its owner's last target. A fixed-step
 * task picks a random horizontal offset and a random speed, then asks MathTool for a launch
 * velocity. If no velocity comes back, it throws at a fixed 30 degrees instead. It then steps
 * velocity and position every tick, with no exit condition of its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class Servant06902 : MonoBehaviour
{
    SkillServant servant;
    
    // Use this for initialization
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        // Removing the handler before adding it keeps MyStart subscribed at most once.
        servant.OnMyStart -= MyStart;
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        MonoBehaviourTool.StartCzfTask(this, MyTask());
    }

    IEnumerator MyTask()
    {
        float rand;
        // Left-team offsets lean toward +x, and right-team offsets lean toward -x.
        if (servant.GetTeam().left)
        {
            rand = FightController.Rand(-5, 30);
        }
        else
        {
            rand = FightController.Rand(-30, 5);
        }

        float g = 15;
        float speed = FightController.Rand(16, 23.5f);
        Vector2 target = servant.owner.lastTarget + new Vector2(rand, 0);
        var ret = MathTool.ParabolicInitialVelocity(transform.position, target, g, speed);
        Vector2 speed0 ;
        if (ret == null || ret .Count == 0)
        {
            float speedy = FightController.Rand(16, 23.5f);
            if (servant.GetTeam().left)
            {
                speed0 = Quaternion.Euler(0, 0, 30) * Vector2.right * speedy;
            }
            else
            {
                speed0 = Quaternion.Euler(0, 0, -30) * Vector2.left * speedy;
            }
        }
        else
        {
            speed0 = ret[0];
        }

        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Velocity is updated before the move; with g 15 and a 0.02 tick, vy drops by 0.3 each
            // tick.
            speed0 += Vector2.down * g * CzfFixedUpdateManager.deltaTime;
            transform.Translate(speed0 * CzfFixedUpdateManager.deltaTime, Space.World);
        }
    }
}
