// Stand-in for the Unity engine (UnityEngine.Events.UnityEventBase, UnityEvent, UnityEvent<T0>): keeps listeners and calls
// them in the order added; the scene adds, as the editor would, the calls that Unity keeps as persistent ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Delegates in a list, so a copy made by Instantiate calls the copied targets.
        internal List<Delegate> calls = new List<Delegate>();

        internal void Add(Delegate call)
        {
            calls.Add(call);
        }

        // The listeners as they are when the event is raised: those added meanwhile
        // take effect on the next call.
        internal Delegate[] Snapshot()
        {
            return calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        internal void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
