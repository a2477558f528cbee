/*
 * An arrow that can break into fragments. On a hit it either keeps going (isCross) or slows down
 * and explodes after a wait. On destroy, each fragment bursts outward, then falls, shrinks and
 * spins for two seconds before the base destroy runs. With useDefault, Boom and MyDestroy defer to
 * the base class, and DestoryTask instead tumbles the whole arrow under gravity for five seconds.
 * Fragment transforms are recorded on the first Init and restored on every later Init, so a reused
 * arrow starts whole.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillArrow80013 : SkillArrow
{
    public SkillArrowRotate skillArrowRotate;
    public Transform fragmentsParent;
    public Transform[] fragmentsArray;
    /// <summary>
    /// Seconds of outward burst before fragments start to fall.
    /// </summary>
    public float boomTime = 0.1f;
    /// <summary>
    /// Multiplier on each fragment's velocity when the burst ends; 0.1 keeps a tenth.
    /// </summary>
    public float boomEndAttenuation = 0.1f;
    public float boomSpeed;
    /// <summary>
    /// Seconds of slowdown in WaitBoom before the explosion.
    /// </summary>
    public float boomWaitTime = 0.3f;
    /// <summary>
    /// Gravity used during the two-second fall, separate from the burst gravity.
    /// </summary>
    public float g = 15;
    /// <summary>
    /// Range of spin speed in degrees per second; the direction is random.
    /// </summary>
    public Vector2 rotateRange = new Vector2(20, 40);
    public bool isCross;
    public bool useDefault;

    #region 渐变
    bool isInit = false;
    Vector3[] localPosArray;
    Vector3[] localEulerArray;
    Vector3[] localScaleArray;
    [System.NonSerialized]
    public List<Material> materials;

    void Awake()
    {
        var rds = GetComponentsInChildren<Renderer>();
        materials = new List<Material>(rds.Length);
        foreach (var rd in rds)
        {
            // Renderer.material gives each renderer its own instance, so changes made through this
            // list affect only this arrow.
            materials.Add(rd.material);
        }
    }

    void InitArrow()
    {
        // Records the authored local position, rotation and scale of every fragment, which Init
        // restores on reuse.
        localPosArray = new Vector3[fragmentsArray.Length];
        localEulerArray = new Vector3[fragmentsArray.Length];
        localScaleArray = new Vector3[fragmentsArray.Length];
        for (int i = 0; i < fragmentsArray.Length; i++)
        {
            localPosArray[i] = fragmentsArray[i].localPosition;
            localEulerArray[i] = fragmentsArray[i].localEulerAngles;
            localScaleArray[i] = fragmentsArray[i].localScale;
        }
        isInit = true;
    }
    #endregion

    bool isBoom = false;

    public override void Init(RoleController role, Vector3 pos, Vector2 target)
    {
        base.Init(role, pos, target);
        // Clears the one-explosion guard for the new flight.
        isBoom = false;
        //加载箭的信息
        if (!isInit)
        {
            InitArrow();
        }
        // Undoes the scattering and shrinking done by FailDownTask2 on a previous use.
        for (int i = 0; i < fragmentsArray.Length; i++)
        {
            fragmentsArray[i].localPosition = localPosArray[i];
            fragmentsArray[i].localEulerAngles = localEulerArray[i];
            fragmentsArray[i].localScale = localScaleArray[i];
        }
        // Turns the arrow's rotation back on after MyDestroy switched it off.
        skillArrowRotate.state = true;
    }

    protected override IEnumerator DestoryTask()
    {
        string hitdestoryeffect = HashtableTool.GetVal<string>(info, "hitdestoryeffect", null);
        // When a hitdestoryeffect is configured, it is spawned under FightController and the arrow
        // goes straight to MyDestroy, skipping the rest of this sequence.
        if (!StringTool.IsNullOrEmpty(hitdestoryeffect))
        {
            EffectManager.current.CreateEffect(hitdestoryeffect, transform.position, Quaternion.identity, FightController.current.transform, true);
            MyDestroy(owner);
            yield break;
        }
        //停止飞行计数
        if (owner != null)
        {
            // Removing the arrow from its owner's list ends its count as a flying arrow.
            owner.arrows.Remove(this);
        }
        isDestory = true;
        //停止复制拖尾
        SetTrail(false);

        if (flyEffect != null)
        {
            flyEffect.MyStop();
            flyEffect = null;
        }
        MonoBehaviourTool.StopCzfTask(this, flyTask);
        //关闭碰撞箱
        foreach (var a in colliders)
        {
            a.enabled = false;
        }
        //停止所有子特效效果
        var effects = gameObject.GetComponentsInChildren<FightEffect>();
        foreach (var ef in effects)
        {
            ef.MyStop();
        }
        if (useDefault)
        {
            // A new pivot at the collider's bounds centre becomes the parent, so rotating the
            // pivot spins the arrow around its middle.
            var go = new GameObject();
            go.transform.position = (myCollider.coll.bounds.max + myCollider.coll.bounds.min) / 2;
            transform.SetParent(go.transform, true);
            // The spin is set per tick: 1300 × 0.5–1.1 degrees per second times the tick length.
            // For example, a factor of 1 with a 0.02 s tick gives 26° per tick. Its sign follows
            // the horizontal launch direction.
            float rSpeed = 1300 * Random.Range(0.5f, 1.1f) * CzfFixedUpdateManager.deltaTime;
            float time = 5;
            var speed = new Vector3(Random.Range(-1f, 1), Random.Range(-1f, 1), 0) * 15;
            if (speed.x < 0)
            {
                rSpeed = -rSpeed;
            }
            while (time > 0)
            {
                yield return CzfFixedUpdateManager.wait;
                time -= CzfFixedUpdateManager.deltaTime;
                go.transform.Rotate(0, 0, rSpeed, Space.Self);
                // The fall uses GamePara.gravity scaled by 10.
                speed += Vector3.down * GamePara.gravity * CzfFixedUpdateManager.deltaTime * 10;
                go.transform.Translate(speed * CzfFixedUpdateManager.deltaTime, Space.World);
            }
            Destroy(go);
        }
        //销毁
        transform.SetParent(null, true);
        MyDestroy(owner);

    }

    protected override void Boom(MonoBehaviour fromTarget)
    {
        if (useDefault)
        {
            base.Boom(null);
            return;
        }
        // These guards make the explosion logic run at most once per flight and never after
        // destruction has begun.
        if (isBoom)
        {
            return;
        }
        if (isDestory)
        {
            return;
        }
        isBoom = true;
        if (isCross)
        {
            // When an isCross arrow hits a SkillServant, it is handled like a normal hit. Any
            // other target starts CrossTask and leaves the colliders enabled.
            if (fromTarget is SkillServant)//飞在插着的技能上继续
            {
                MonoBehaviourTool.StartCzfTask(FightController.current, WaitBoom());
                foreach (var a in colliders)
                {
                    a.enabled = false;
                }
                return;
            }
            MonoBehaviourTool.StartCzfTask(FightController.current, CrossTask());
        }
        else
        {
            MonoBehaviourTool.StartCzfTask(FightController.current, WaitBoom());
            foreach (var a in colliders)
            {
                a.enabled = false;
            }
        }
    }

    IEnumerator WaitBoom()
    {
        var tempTime = 0f;
        // Speed is multiplied by 0.985 on each tick; 0.3 s at 0.02 s ticks is roughly 15 ticks,
        // which leaves about 0.80 of the speed.
        while (tempTime < boomWaitTime)
        {
            yield return CzfFixedUpdateManager.wait;
            tempTime += CzfFixedUpdateManager.deltaTime;
            nowSpeed *= 0.985f;
        }
        // After the wait, the base explosion runs, then the trail and the flight task are stopped.
        base.Boom(null);
        SetTrail(false);
        MonoBehaviourTool.StopCzfTask(this, flyTask);
    }

    public override void MyDestroy(RoleController fromRole, bool checkDestory = true)
    {
        if (useDefault)
        {
            base.MyDestroy(fromRole, checkDestory);
            return;
        }
        // Stops the rotation and hands over to the fragment sequence; the base destroy runs only
        // when that sequence ends.
        skillArrowRotate.state = false;
        MonoBehaviourTool.StartCzfTask(FightController.current, FailDownTask2(fromRole));
    }

    protected IEnumerator FailDownTask2(RoleController fromRole)
    {
        isDestory = true;
        Vector2[] boomSpeedArray = new Vector2[fragmentsArray.Length];
        Vector2[] boomAddSpeedArray = new Vector2[fragmentsArray.Length];
        MeshRenderer[] meshArray = new MeshRenderer[fragmentsArray.Length];
        float[] rotateArray = new float[fragmentsArray.Length];
        for (int i = 0; i < fragmentsArray.Length; i++)
        {
            var mr = fragmentsArray[i].GetComponent<MeshRenderer>();
            meshArray[i] = mr;
            // Each fragment's outward direction runs from the fragments parent to its mesh centre,
            // flattened to the XY plane.
            var sp = mr.bounds.center - fragmentsParent.position;
            // A third of the arrow's flight speed is added as forward carry; for example,
            // direction (1,0), boomSpeed 6 and nowSpeed (9,0) give (9,0).
            boomSpeedArray[i] = VectorTool.SetZ(sp, 0).normalized * boomSpeed + (Vector3)nowSpeed / 3;
            // Acceleration that reaches the start speed in 0.2 s. The velocities in nowSpeedArray
            // start at zero and build up through this acceleration.
            boomAddSpeedArray[i] = boomSpeedArray[i] / 0.2f;
            rotateArray[i] = (Random.Range(0f, 1f) > 0.5f ? 1 : -1) * Random.Range(rotateRange.x, rotateRange.y);
        }
        Vector2[] nowSpeedArray = new Vector2[fragmentsArray.Length];
        var tempGgravity = GamePara.gravity;
        // Burst gravity is clamped to the range 5–10, whatever GamePara.gravity is.
        tempGgravity = Mathf.Clamp(tempGgravity, 5, 10);
        float tempBoomTime = 0;
        while (tempBoomTime < boomTime)
        {
            yield return CzfFixedUpdateManager.wait;
            tempBoomTime += CzfFixedUpdateManager.deltaTime;
            for (int i = 0; i < fragmentsArray.Length; i++)
            {
                nowSpeedArray[i] += (boomAddSpeedArray[i] + Vector2.down * tempGgravity) * CzfFixedUpdateManager.deltaTime;
                fragmentsArray[i].position += (Vector3)nowSpeedArray[i] * CzfFixedUpdateManager.deltaTime;
            }
        }
        for (int i = 0; i < fragmentsArray.Length; i++)
        {
            nowSpeedArray[i] *= boomEndAttenuation;
        }
        float failDownTime = 0;
        while (failDownTime < 2)
        {
            yield return CzfFixedUpdateManager.wait;
            failDownTime += CzfFixedUpdateManager.deltaTime;
            for (int i = 0; i < fragmentsArray.Length; i++)
            {
                nowSpeedArray[i] += Vector2.down * g * CzfFixedUpdateManager.deltaTime;
                fragmentsArray[i].position += (Vector3)nowSpeedArray[i] * CzfFixedUpdateManager.deltaTime;
                // Uniform scale drops from 1 at the start of the fall to 0.7 at one second and 0.4
                // at two seconds, replacing the authored scale until Init restores it.
                fragmentsArray[i].localScale = Vector3.one * (0.7f + 0.3f * (1 - failDownTime));
                var q = fragmentsArray[i].rotation;
                // Rotates each fragment around Z by its own rate in degrees per second.
                fragmentsArray[i].rotation = QuaternionTool.SetZ(q, q.eulerAngles.z + rotateArray[i] * CzfFixedUpdateManager.deltaTime);
            }
        }
        base.MyDestroy(fromRole, false);
    }

    protected IEnumerator CrossTask()
    {
        float tempTime = 0;
        // With no "len" entry maxLen is 0, so the wait ends as soon as len becomes positive.
        float maxLen = HashtableTool.GetVal<float>(info, "len", 0);
        // Waits until 5 s have passed, len exceeds maxLen, or totalTime reaches
        // GamePara.arrowLife, whichever comes first.
        while (tempTime < 5 && len <= maxLen && totalTime < GamePara.arrowLife)
        {
            yield return CzfFixedUpdateManager.wait;
            tempTime += CzfFixedUpdateManager.deltaTime;
        }
        // Calls the base destroy directly, bypassing this class's fragment override.
        base.MyDestroy(owner, true);
    }
}
