// Part of the stand-in for Unity's engine: UnityEngine.Events, the listener lists behind UI events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added from code, which Instantiate does not copy (as in Unity); Invoke calls a
        // copy of the list, so a listener may add or remove others.
        [NonSerialized]
        private List<Delegate> calls;

        private List<Delegate> Calls
        {
            get
            {
                if (calls == null)
                {
                    calls = new List<Delegate>();
                }
                return calls;
            }
        }

        protected void Add(Delegate call)
        {
            if (call != null)
            {
                Calls.Add(call);
            }
        }

        protected void Remove(Delegate call)
        {
            int i = Calls.LastIndexOf(call);
            if (i >= 0)
            {
                calls.RemoveAt(i);
            }
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        protected Delegate[] Snapshot()
        {
            return Calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
