/*
 * Arrow variant that plays an Animation instead of disappearing. Awake caches per-renderer
 * material instances and sets both clips to play once, and OnEnable restarts "Normal" whenever the
 * pooled object is activated. MyDestroy is replaced by a coroutine on the fight controller that
 * plays "FallDown" to its end before running the base cleanup. MyStart clears OnFly so every
 * launch uses the default gravity flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 满月箭脚本：
/// 将散射炮箭矢发射位置和飞行模型控制分离显示
/// 箭矢要的方法：判定是否对墙、射过去是否需要旋转等
/// 特效方法
/// 播放动画方法
/// </summary>
public class SkillArrow40001 : SkillArrow
{
    /// <summary>
    /// 播放动画
    /// </summary>
    public Animation nowAnim;

    bool isInit;

    [NonSerialized]
    public List<Material> materials;

    private void Awake()
    {
        //存储默认材质状态
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        materials = new List<Material>(rs.Length);
        foreach (Renderer r in rs)
        {
            // Renderer.material returns a per-renderer instance, so each arrow holds its own
            // material copies.
            materials.Add(r.material);
        }

        nowAnim["Normal"].wrapMode = WrapMode.Once;
        nowAnim["FallDown"].wrapMode = WrapMode.Once;

    }
    void InitArrow()
    {
        isInit = true;
    }
    public override void MyStart(RoleController role)
    {
        OnFly = null;
        base.MyStart(role);
    }
    private void OnEnable()
    {
        nowAnim.Stop();
        nowAnim.Play("Normal", PlayMode.StopAll);
    }
    public override void Init(RoleController role, Vector3 pos, Vector2 target)
    {
        base.Init(role, pos, target);
        if (!isInit)
        {
            InitArrow();
        }
    }
    public override void MyDestroy(RoleController fromRole, bool checkDestory = true)
    {
        FightController.current.StartCzfTask(FailDownTask(fromRole));
    }
    protected IEnumerator FailDownTask(RoleController fromRole)
    {
        // Set first so Boom ignores this arrow while the fall animation plays.
        isDestory = true;
        yield return CzfFixedUpdateManager.wait;
        float allTime = nowAnim["FallDown"].length;
        nowAnim.Stop();
        nowAnim.Play("FallDown", PlayMode.StopAll);
        float nowTime = 0;
        // Cleanup waits until the FallDown clip has stopped playing.
        while (nowAnim.isPlaying)
        {
            yield return CzfFixedUpdateManager.wait;
            nowTime += CzfFixedUpdateManager.deltaTime;
        }

        OnFly = null;
        base.MyDestroy(fromRole, false);
    }
}
