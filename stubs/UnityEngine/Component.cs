// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): component lookup, enabled,
// coroutines, Invoke and CancelInvoke. The lifecycle calls are made by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject go;
        [NonSerialized]
        internal bool awoken;
        [NonSerialized]
        internal bool enableCalled;
        [NonSerialized]
        internal bool started;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform_; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public Component GetComponentInChildren(Type t)
        {
            var list = new List<Component>();
            go.Collect(list, false, false);
            return list.Find(c => t.IsInstanceOfType(c));
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            go.Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            go.Collect(result, includeInactive, false);
        }

        // Self then parents, on active objects only (as Unity 2019).
        public T GetComponentInParent<T>()
        {
            for (Transform t = go.transform_; t != null; t = t.parent_)
            {
                if (t.go.activeInHierarchy)
                {
                    T found = t.go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf != value)
                {
                    enabledSelf = value;
                    Engine.Sync(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            if (destroyed || !go.activeInHierarchy)
            {
                return;
            }
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.invokes.Add(new Engine.Invocation { target = this, method = m, due = Engine.now + time, order = Engine.invokeCount++ });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method.Name == methodName);
        }
    }

    /// <summary>
    /// Unlike Unity's, which derive from YieldInstruction, Coroutine and WaitForSeconds are plain
    /// classes here. The engine tells them apart by type when a coroutine yields one.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal long yieldFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
