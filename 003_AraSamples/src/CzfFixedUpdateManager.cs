/*
 * Runs IEnumerator tasks on a fixed logic step of deltaTime seconds, driven by wall-clock time
 * rather than Unity's frame time. Update adds real elapsed seconds times timeScale to an
 * accumulator and runs one MyFixedUpdate for every whole deltaTime in it, so a slow frame triggers
 * several steps. Each step advances the static time and resumes every task whose last yield was
 * the shared wait object. A task is dropped when it finishes, when its owning behaviour is gone,
 * disabled or inactive, or when it yields anything else. Nothing runs until MyStart, and IS_DEBUG
 * adds per-task timing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 类似update但是堆起来了，不改变当前脚本类的写法
/// </summary>
public class CzfFixedUpdateManager : MonoBehaviour
{
    public static CzfEvent OnMyFixedUpdate;

    public static CzfFixedUpdateManager current;

    /// <summary>
    /// 当前协程任务数量
    /// </summary>
    public int taskCount;

    /// <summary>
    /// 是否debug模式(默认false)
    /// </summary>
    public static bool IS_DEBUG = false;

    //所有执行中的任务
    List<CzfCoroutine> myTasks = new List<CzfCoroutine>();

    //MyFixedUpdate当前遍历到的下标
    int stepIndex = -1;

    Dictionary<string, TimeLog> timeLogs;

    /// <summary>
    /// Tasks must yield exactly this instance, because MyFixedUpdate compares it by reference.
    /// </summary>
    public static WaitMyFixedUpdate wait = new WaitMyFixedUpdate();

    /// <summary>
    /// 逻辑相对运行时间
    /// </summary>
    public static float time = 0;

    //时间
    DateTime last = DateTime.Now;

    bool start;

    double nowRate;

    /// <summary>
    /// 这个是为了适配updateCount，根据当前平台的fps和平均帧率，得出合理的timeScale防止卡顿
    /// </summary>
    public float timeScale = 1;
    public static float deltaTime = 0.04f;

    /// <summary>
    /// The clock resets only when stopped, so repeated calls are harmless. nowRate is not reset, so
    /// a fraction left over from before MyStop carries into the next run.
    /// </summary>
    public void MyStart()
    {
        if (!start)
        {
            last = DateTime.Now;
            start = true;
            time = 0;
        }
    }

    public void MyStop()
    {
        // Stopping only freezes Update; the tasks stay in the list.
        start = false;
    }

    //开始任务，使用difftime让编辑器执行帧间隔类似fixedupdate
    public CzfCoroutine StartTask(
        IEnumerator enumerator,
        MonoBehaviour resource,
        string name = null,
        Func<IEnumerator> fun = null
    )
    {
        var time = DateTime.Now;
        // The first MoveNext runs the task at once, up to its first yield. A task that ends
        // without yielding is never queued, and null is returned.
        if (enumerator.MoveNext())
        {
            var coro = new CzfCoroutine(enumerator, resource,name,fun);
            if (IS_DEBUG)
            {
                coro.totalRunCount++;
                coro.totalRunTime += (DateTime.Now - time).TotalMilliseconds;
            }
            myTasks.Add(coro);
            return coro;
        }
        return null;
    }
    public void PauseTask(CzfCoroutine coro)
    {
        if(coro==null)
        {
            return;
        }

        // Pausing takes the task out of the list without ending it, so its enumerator keeps its
        // place for RestartTask, and OnEnd doesn't fire.
        RemoveTask(coro);
        if(coro.OnPause!=null)
        {
            coro.OnPause(coro);
        }
    }

    private void RemoveTask(CzfCoroutine coro)
    {
        int idx = myTasks.IndexOf(coro);
        if (idx < 0)
        {
            return;
        }
        myTasks.RemoveAt(idx);
        if (idx <= stepIndex)
        {
            stepIndex--;
        }
    }
    public void RestartTask(CzfCoroutine coro)
    {
        if(coro==null)
        {
            return;
        }
        
        // A restart is ignored while the owner is missing, disabled or inactive, because the next
        // step would drop the task anyway.
        if (coro.resource == null || !coro.resource.enabled || !coro.resource.gameObject.activeSelf)
        {
            return;
        }
        // With fun set, the task starts over from a fresh enumerator that has already run to its
        // first yield. If the fresh one ends immediately, the old enumerator is kept.
        if (coro.fun != null)
        {
            var res = coro.fun();
            if (res.MoveNext())
            {
                coro.enumerator = res;
            }
        }
        // The Contains check keeps a running task from being listed twice, and OnRestart fires
        // only when the task was actually added back.
        if (!myTasks.Contains(coro))
        {
            myTasks.Add(coro);
            if (coro.OnRestart != null)
            {
                coro.OnRestart(coro);
            }
        }

    }

    //关闭任务
    public void StopTask(CzfCoroutine coro)
    {
        if(coro==null)
        {
            return;
        }

        if (IS_DEBUG)
        {
            TaskDestory(coro);
        }
        // Stopping only clears resource. The next step sees the missing owner and removes the task
        // without calling OnEnd, and RestartTask refuses it from then on.
        coro.resource = null;
    }

    [ContextMenu("CheckLog")]
    public void CheckLog()
    {
        // Adds each running task's counters into timeLogs, then logs one line per name: total ms,
        // runs, average ms and name. timeLogs exists only if IS_DEBUG was true at Awake.
        foreach (var task in myTasks)
        {
            TaskDestory(task);
        }
        StringBuilder ab = new StringBuilder();
        foreach (var key in timeLogs.Keys)
        {
            var log = timeLogs[key];
            ab.Append(log.totalRunTime.ToString("F"));
            ab.Append("\t");
            ab.Append(log.totalRunCount);
            ab.Append("\t");
            ab.Append((log.totalRunTime / log.totalRunCount).ToString("F"));
            ab.Append("\t");
            ab.Append(key);
            ab.AppendLine();
        }
        Debug.Log(ab);
    }

    void Awake()
    {
        current = this;
        if (IS_DEBUG)
        {
            timeLogs = new Dictionary<string, TimeLog>();
        }
    }

    void Update()
    {
        if (start)
        {
            if (timeScale > 0)
            {
                // Example with deltaTime 0.04: at timeScale 1, a 0.1 s frame runs two steps and
                // carries 0.02 into the next frame; at timeScale 0.5, the same frame runs one step
                // and carries 0.01.
                nowRate += (DateTime.Now - last).TotalSeconds * timeScale;
                // timeScale is checked again on each pass, so a task that sets it to zero stops
                // further steps within the same frame.
                while (timeScale > 0 && nowRate >= deltaTime)
                {
                    nowRate -= deltaTime;
                    MyFixedUpdate();
                }
            }
            taskCount = myTasks.Count;
            // With timeScale at zero or below, the backlog is thrown away, so resuming doesn't
            // burst through missed steps.
            if(timeScale<=0)
            {
                nowRate=0;
            }
            last = DateTime.Now;
        }
    }

    void MyFixedUpdate()
    {
        var last = DateTime.Now;
        time += deltaTime;
        for (int i = 0; i < myTasks.Count; i++)
        {
            stepIndex = i;
            var task = myTasks[i];

            //加载内存后防止强引用
            if (task.resource == null || !task.resource.enabled || task.resource.gameObject == null || !task.resource.gameObject.activeSelf)
            {
                if (IS_DEBUG)
                {
                    TaskDestory(task);
                }
                myTasks.RemoveAt(i);
                i--;
                continue;
            }

            var e = task.enumerator;
            // Current holds the value of the task's last yield.
            if (e.Current == wait)
            {
                var t = DateTime.Now;
                try
                {
                    if (!e.MoveNext())
                    {
                        if (IS_DEBUG)
                        {
                            task.totalRunCount++;
                            task.totalRunTime += (DateTime.Now - t).TotalMilliseconds;
                            TaskDestory(task);
                        }
                        RemoveTask(task);
                        // Count is read again on every pass, so tasks that OnEnd or other tasks
                        // start are appended and also stepped in this same pass.
                        if (task.OnEnd != null)
                        {
                            task.OnEnd(task);
                        }
                    }
                    else if (IS_DEBUG)
                    {
                        task.totalRunCount++;
                        task.totalRunTime += (DateTime.Now - t).TotalMilliseconds;
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
                i = stepIndex;
            }
            else
            {
                //你坑到我的逻辑了，竟然yield了非waitmyfixedupdate
                Debug.LogError("好像混进来了奇怪的东西:" + task.enumerator.Current + "\n " + myTasks[i].resource);
                // Anything other than wait, including null from yield return null, removes the
                // task without calling OnEnd.
                myTasks.RemoveAt(i);
                i--;
            }
        }
        if (IS_DEBUG)
        {
            LogTimeInfo("TOTAL", (DateTime.Now - last).TotalMilliseconds, 1);
        }
    }

    void TaskDestory(CzfCoroutine task)
    {
        LogTimeInfo(task.name, task.totalRunTime, task.totalRunCount);
    }

    /// <summary>
    /// Adds a run's totals to the entry for name, creating the entry on first use. It needs
    /// timeLogs, which is created only when IS_DEBUG is set before Awake.
    /// </summary>
    public void LogTimeInfo(string name, double totalRunTime, int totalRunCount)
    {
        TimeLog log;
        if (!timeLogs.TryGetValue(name, out log))
        {
            log = new TimeLog();
            timeLogs[name] = log;
        }
        log.totalRunCount += totalRunCount;
        log.totalRunTime += totalRunTime;
    }

    void OnDestroy()
    {
        if (IS_DEBUG)
        {
            CheckLog();
        }
    }

    class TimeLog
    {
        public double totalRunTime;
        public int totalRunCount;
    }
}
/// <summary>
/// A handle for one scheduled task. It holds the resumable enumerator, the behaviour whose state
/// decides whether the task keeps running, debug counters, and the callbacks the manager fires on
/// end, pause and restart; fun lets RestartTask recreate the enumerator.
/// </summary>
public class CzfCoroutine
{
    public IEnumerator enumerator;//任务真身
    public MonoBehaviour resource;//创建这个任务的真身
    public double totalRunTime;//调试用信息，断定此任务运行总时长
    public int totalRunCount;//调试用信息，断定此任务运行总次数
    public string name;//调试用信息，方便精确管理任务
    public Action<CzfCoroutine> OnEnd;
    public Action<CzfCoroutine> OnPause;
    public Action<CzfCoroutine> OnRestart;
    public Func<IEnumerator> fun;
    public CzfCoroutine(IEnumerator enumerator,MonoBehaviour resource,string name,Func<IEnumerator> fun)
    {
        this.enumerator = enumerator;
        this.resource = resource;
        if(name==null)
        {
            // Without a name, the owner's string form is used, so tasks from one behaviour share a
            // timing entry.
            this.name = resource+"";
        }
        else
        {
            this.name = name;
        }
        this.fun = fun;
    }
}

/// <summary>
/// A marker type; the manager's single shared instance is what tasks yield.
/// </summary>
public class WaitMyFixedUpdate
{ }
