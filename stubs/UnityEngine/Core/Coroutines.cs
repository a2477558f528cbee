// Part of the stand-in for Unity's engine (UnityEngine): the coroutine scheduler of the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static int s_FixedSteps;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        internal static Coroutine Start(MonoBehaviour owner, string methodName)
        {
            Coroutine c = Start(owner, Messages.CallByName(owner, methodName) as IEnumerator);
            if (c != null)
                c.m_MethodName = methodName;
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner)
                Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Owner == owner && c.m_Routine == routine)
                    Finish(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Owner == owner && c.m_MethodName == methodName)
                    Finish(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Owner == owner)
                    Finish(c);
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
            s_Running.Remove(c);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done)
                    return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitFixedStep = s_FixedSteps;
                if (y is WaitForSeconds w)
                    c.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.m_Wait;
            if (w is WaitForFixedUpdate)
                return phase == Phase.FixedUpdate && s_FixedSteps > c.m_WaitFixedStep;
            // WaitForEndOfFrame resumes in the EndOfFrame pass, which Engine.Step runs straight
            // after LateUpdate with no rendering in between, whereas Unity resumes it after the
            // frame has been rendered.
            if (w is WaitForEndOfFrame)
                return phase == Phase.EndOfFrame;
            if (phase != Phase.Update)
                return false;
            if (w is Coroutine other)
                return other.m_Done;
            if (Time.frameCount <= c.m_WaitFrame)
                return false;
            if (w is WaitForSeconds)
                return Time.time >= c.m_WaitUntil;
            if (w is AsyncOperation op)
                return op.isDone;
            return true;
        }

        internal static void Run(Phase phase)
        {
            if (phase == Phase.FixedUpdate)
                s_FixedSteps++;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done)
                    continue;
                if (c.m_Owner.m_Destroyed)
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c, phase))
                    Advance(c);
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine c in s_Running)
                c.m_Done = true;
            s_Running.Clear();
            s_FixedSteps = 0;
        }
    }
}
