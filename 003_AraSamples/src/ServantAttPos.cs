/*
 * Draws an aiming line from the owner's arrowPos toward the servant. A fixed-step task keeps the
 * line hidden for the first half second. After that, each tick it moves the line to arrowPos and
 * rotates it toward the servant. The angle is clamped to -35..60 degrees and mirrored for the
 * right-hand team.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServantAttPos : MonoBehaviour
{
    public Transform line;
    SkillServant servant;
    public float angle;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        MonoBehaviourTool.StartCzfTask(this, MyTask());
    }

    IEnumerator MyTask()
    {
        // The side is decided once, when the task starts.
        bool left = servant.owner.team == FightController.current.teamL;
        float time = 0;
        line.gameObject.SetActive(false);
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;


            if (time > 0.5f)
            {
                line.gameObject.SetActive(true);
            }
            if (servant.owner != null)
            {
                Vector3 from = servant.owner.arrowPos.position;
                if (left)
                {

                    angle = VectorTool.GetAngle(Vector3.right, transform.position - from);
                    // High readings wrap to negative: 350 becomes -10, and 300 becomes -60, which
                    // then clamps to -35 instead of 60.
                    if (angle > 180)
                    {
                        angle = angle - 360;
                    }
                    angle = FloatTool.Clamp(angle, -35, 60);
                    line.rotation = Quaternion.Euler(0, 0, -angle);
                }
                else
                {
                    angle = VectorTool.GetAngle(Vector3.left, transform.position - from);

                    if (angle > 180)
                    {
                        angle = angle - 360;
                    }

                    angle = FloatTool.Clamp(angle, -35, 60);

                    // Here the angle is measured from Vector3.left and subtracted from 180, so the
                    // same clamp range mirrors to the other side.
                    line.rotation = Quaternion.Euler(0, 0, 180 - angle);
                }
                line.position = from;
            }
        }
    }
}
