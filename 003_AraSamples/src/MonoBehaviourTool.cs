/*
 * Extension methods that hide or show a behaviour's renderers and particle effects, and that start
 * or stop coroutines through CzfFixedUpdateManager.current with the calling behaviour passed as
 * owner.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// MonoBehaviour的扩展方法
/// </summary>
public static class MonoBehaviourTool
{
    /// <summary>
    /// 隐藏自己
    /// </summary>
    public static void HiddenSelf(this MonoBehaviour self, bool hidden = true)
    {
        // Only components on active objects are found, so inactive children keep their state;
        // particle systems are stopped or played together with their own children.
        foreach (var r in self.GetComponentsInChildren<Renderer>())
            r.enabled = !hidden;
        foreach (var r in self.GetComponentsInChildren<ParticleSystem>())
            if (hidden)
                r.Stop(true);
            else
                r.Play(true);
    }

    /// <summary>
    /// 开始一个可控制执行的协同程序
    /// </summary>
    public static CzfCoroutine StartCzfTask(this MonoBehaviour self, IEnumerator enumerator, string name = null)
    {
        return CzfFixedUpdateManager.current.StartTask(enumerator, self, name, null);
    }

    /// <summary>
    /// 开始一个可控制执行的协同程序,参数为函数，用于重置协同程序
    /// </summary>
    public static CzfCoroutine StartCzfTask(this MonoBehaviour self, Func<IEnumerator> enumeratorFunc, string name = null)
    {
        // The factory is called once here for the first enumerator and is also passed on alongside
        // it.
        return CzfFixedUpdateManager.current.StartTask(enumeratorFunc(), self, name, enumeratorFunc);
    }

    public static void StopCzfTask(this MonoBehaviour self, CzfCoroutine coro)
    {
        CzfFixedUpdateManager.current.StopTask(coro);
    }
}
