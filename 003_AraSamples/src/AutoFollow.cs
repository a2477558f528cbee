/*
 * Makes a skill servant stick to the nearest enemy near its owner. On start, a fixed-tick loop
 * rescans about every 0.1 s and copies the chosen target's position every tick. The servant is
 * paused while there is no target. The loop ends when the owner dies or the servant is destroyed.
 * Candidates come from a 16-unit circle around the owner's arrow point; colliders on the two floor
 * layers are left out.
 */
using UnityEngine;
using System.Collections;

public class AutoFollow : MonoBehaviour
{
    public float maxSpeed = 20f;
    SkillServant servant;
    CzfCoroutine task;
    MyCollider2D aimTarget;
    /// <summary>
    /// Reused buffer for the overlap query; at most 50 colliders are returned per scan and any
    /// beyond that are not seen.
    /// </summary>
    Collider2D[] result = new Collider2D[50];
    ContactFilter2D filter = new ContactFilter2D();

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
        servant.OnMyDestroy += MyDestroy;
    }

    void MyStart(SkillCreated sc)
    {
        if (servant.owner != null)
        {
            filter.ClearLayerMask();
            // Every layer except LeftFloor and RightFloor, so floor colliders never become
            // candidates.
            filter.SetLayerMask(~LayerMask.GetMask("LeftFloor", "RightFloor"));
            // Stops any earlier loop before starting a new one, so a restart does not drive the
            // transform from two loops.
            MonoBehaviourTool.StopCzfTask(this, task);
            task = MonoBehaviourTool.StartCzfTask(this, MyTask(servant.owner));
        }
    }

    void MyDestroy(SkillCreated sv, RoleController fromRole)
    {
        MonoBehaviourTool.StopCzfTask(this, task);
    }

    IEnumerator MyTask(RoleController role)
    {
        // Starting above the 0.1 threshold forces a scan on the first tick instead of after 0.1 s.
        float time = 10;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            if (role.death)
            {
                yield break;
            }
            time += CzfFixedUpdateManager.deltaTime;
            // Example: with a 0.05 s tick, time goes 0.05 and then 0.1, so a scan runs every
            // second tick.
            if (time >= 0.1f)
            {
                time = 0;
                CheckNear(role);
            }
            // aimTarget persists between scans, so a target found once is followed until the next
            // scan replaces or clears it.
            if (aimTarget != null)
            {
                servant.paused = false;
                // The position comes from the collider owner's transform, not from the collider
                // itself.
                var targetPos = aimTarget.owner.transform.position;
                transform.position = targetPos;
            }
            else
            {
                servant.paused = true;
            }
        }
    }

    void CheckNear(RoleController role)
    {
        float tempNearDistance = float.MaxValue;
        // Each scan starts with no target, so an empty circle pauses the servant on the next tick.
        aimTarget = null;
        var count = Physics2D.OverlapCircle(role.arrowPos.position, 16, filter, result);
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                var cols = result[i].GetComponent<MyCollider2D>();
                if (cols == null)
                {
                    continue;
                }
                if (!cols.used)
                {
                    continue;
                }
                if (!cols.gameObject.activeSelf)
                {
                    continue;
                }

                // A skill object counts only if it is in front of the owner, is on another team
                // and, when it is a SkillServant, has a harmAble.
                if (cols.owner is SkillCreated)
                {
                    var temps = (SkillCreated)cols.owner;

                    Vector3 tempDir = temps.transform.position - role.arrowPos.position;
                    // A dot product of zero or less means the candidate is level with or behind
                    // the owner's facing (its right axis), for example straight above the arrow
                    // point.
                    if (Vector2.Dot(tempDir, role.transform.right) <= 0)
                    {
                        continue;
                    }
                    if (temps.GetTeam() == role.team)
                    {
                        continue;
                    }

                    if (cols.owner is SkillServant)
                    {
                        var temp = (SkillServant)cols.owner;
                        if (temp.harmAble == null)
                        {
                            continue;
                        }
                    }
                    // Squared distances give the same ordering as real distances without a square
                    // root.
                    float tempDis = tempDir.sqrMagnitude;

                    if (tempDis < tempNearDistance)
                    {
                        tempNearDistance = tempDis;
                        aimTarget = cols;
                    }
                }
                else if (cols.owner is RoleController)
                {
                    // Roles only need to be on another team; unlike skills, they get no facing
                    // check.
                    var role2 = (RoleController)cols.owner;
                    if (role2.team == role.team)
                    {
                        continue;
                    }
                    var tempDistance = (role2.transform.position - role.arrowPos.position).sqrMagnitude;
                    if (tempDistance < tempNearDistance)
                    {
                        tempNearDistance = tempDistance;
                        aimTarget = cols;
                    }
                }
            }
        }

    }
}
