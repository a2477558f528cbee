/*
 * Launches the servant in a random direction and lets it fall under gravity until it lands on a
 * stage. Each start picks a velocity from the angle and length ranges. After ten fixed ticks, a
 * loop moves the servant on every tick. On landing it snaps to the top of the stage collider and
 * stores that stage in nowStage, which is null while it is in the air.
 */
using UnityEngine;
using System.Collections;

public class FreeFall : MonoBehaviour
{
    public int minAngle = 20;
    public int maxAngle = 160;
    public float minLength = 3;
    public float maxLength = 5;
    public float G = 0.8f;
    SkillServant servant;
    Vector3 nowSpeed;
    [System.NonSerialized]
    public Stage nowStage;
    CzfCoroutine myTask;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        if (!(bool)servant)
        {
            Debug.LogError("servant==null");
            return;
        }
        servant.OnMyStart -= MyStart;
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated temp)
    {
        // The angle is measured counter-clockwise from +X, so the default 20–160 range always
        // launches upward; for example 90° with length 4 gives velocity (0, 4).
        int angle = FightController.Rand(minAngle, maxAngle);
        float length = FightController.Rand(minLength, maxLength);
        nowSpeed = Quaternion.Euler(0, 0, angle) * new Vector3(length, 0);
        // With no fixed-update manager no task starts, and the servant stays where it spawned.
        if (CzfFixedUpdateManager.current != null)
        {
            CzfFixedUpdateManager.current.StopTask(myTask);
            myTask = MonoBehaviourTool.StartCzfTask(this, MyFixedTask());
        }
    }

    IEnumerator MyFixedTask()
    {
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        yield return CzfFixedUpdateManager.wait;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            MovedownUpdate();
        }
    }

    void MovedownUpdate()
    {
        var pos = transform.position;
        var speed = nowSpeed.y;
        // Both the velocity change and the movement use ten times the tick length.
        var dt = CzfFixedUpdateManager.deltaTime * 10;
        var dis = 0.3f;
        // The snap tolerance is at least 0.3 and widens to this tick's fall distance when falling
        // faster; for example, speed -5 with dt 0.2 gives 1.0.
        if (speed < 0)
        {
            dis = Mathf.Max(-speed * dt, dis);
        }
        var tempStage = servant.GetTeam().CheckStage(transform.position, dis);
        // Landing is checked only while not rising. After a landing the speed stays zero, so later
        // ticks pass this check again and the object stays on the stage.
        if (speed <= 0)
        {
            if (Mathf.Abs(pos.y - tempStage.myCollider.bounds.max.y) < dis)
            {
                nowSpeed = Vector3.zero;
                nowStage = tempStage;
                transform.position = VectorTool.SetY(pos, tempStage.myCollider.bounds.max.y);
                return;
            }
        }
        // Gravity is added before moving; Translate uses local space by default.
        nowSpeed += Vector3.down * G * dt;
        transform.Translate(nowSpeed * dt);
        nowStage = null;
    }
}
