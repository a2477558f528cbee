/*
 * Grows or shrinks the scale of a target SkillCreated over time after a delay, run as a coroutine
 * on the parent SkillServant. Execute restores the previous target's scale if a run is still
 * active, resolves the new target, records its starting scale and starts MyTask. MyStop puts the
 * starting scale back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 变换大小
/// 改变：bombServant尺寸
/// 参数1:起始时间
/// 参数2:改变倍率
/// 参数3:是否使用起始值作为计算
/// </summary>
public class Ability1163 : AbilityBase
{
    private float startTime;
    private float changeRate;
    private bool useDefault;
    private float maxTime;
    private SkillServant servant;
    private SkillCreated sc;
    private Vector3 defaultScale;
    private CzfCoroutine coro;
    private bool running;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        string[] para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        para.GetNextElement(out startTime, 0f)
        .GetNextElement(out changeRate, 1f)
        .GetNextElement(out useDefault, true)
        .GetNextElement(out maxTime, 1f);
    }
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        // Restores the old target only while a run is in progress; a finished run leaves its final
        // scale in place.
        if (running && servant!=null && sc!=null)
        {
            servant.StopCzfTask(coro);
            sc.transform.localScale = defaultScale;
        }
        running = false;
        servant = null;
        sc = null;
        defaultScale = Vector3.one;
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant==null)
        {
            Debug.Log("挂载错误");
            return;
        }
        if (para.target==null)
        {
            Debug.Log("变换目标为null");
            return;
        }
        sc = para.target as SkillCreated;
        // Accepts either the target itself or a SkillCreated above it.
        if (sc==null)
        {
            sc = para.target.GetComponentInParent<SkillCreated>();
        }
        if (sc==null)
        {
            Debug.Log("变换目标错误:"+para.target);
            return;
        }
        defaultScale = sc.transform.localScale;
        servant.StopCzfTask(coro);
        running = true;
        coro=servant.StartCzfTask(MyTask());
    }
    public override void MyStop()
    {
        base.MyStop();
        if (servant!=null && sc!=null)
        {
            sc.transform.localScale = defaultScale;
            servant.StopCzfTask(coro);
        }
        running = false;
    }
    private IEnumerator MyTask()
    {
        // The per-tick step is computed once from changeRate, so changeRate 1 leaves the scale
        // unchanged and values below 1 shrink it.
        float everyFrameRate = (changeRate - 1) * CzfFixedUpdateManager.deltaTime;
        Vector3 nowScale = defaultScale;
        float runTime = 0;
        while (runTime<startTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
        }
        runTime = 0;
        while (runTime<maxTime)
        {
            yield return CzfFixedUpdateManager.wait;
            runTime += CzfFixedUpdateManager.deltaTime;
            if (useDefault)
            {
                // Linear: the final scale is about defaultScale*(1+(changeRate-1)*maxTime), so
                // changeRate 2 over 1 second roughly doubles it.
                nowScale += defaultScale * everyFrameRate;
            }
            else
            {
                // Compounding: each tick multiplies the scale by (1+step); with changeRate 2,
                // deltaTime 0.02 and about 50 ticks, the scale grows to roughly 2.7 times.
                nowScale += nowScale * everyFrameRate;
            }
            if (sc!=null)
            {
                sc.transform.localScale = nowScale;
            }
        }
        running = false;
    }
}
