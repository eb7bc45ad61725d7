// Stand-in for the Unity engine (UnityEngine.GameObject): components, activity and component lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal readonly List<Component> components = new List<Component>();
        [NonSerialized]
        internal Transform transform_;
        [NonSerialized]
        internal bool activeSelf_ = true;
        [NonSerialized]
        internal bool prefab;
        [NonSerialized]
        internal bool dontDestroy;

        public GameObject(string name) : this(name, false, true)
        {
        }

        internal GameObject(string name, bool rect, bool register)
        {
            objectName = name;
            transform_ = rect ? new RectTransform() : new Transform();
            transform_.go = this;
            components.Add(transform_);
            if (register)
            {
                Engine.roots.Add(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return transform_; }
        }

        public bool activeSelf
        {
            get { return activeSelf_; }
            internal set { activeSelf_ = value; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf_ && (transform_.parent_ == null || transform_.parent_.go.activeInHierarchy); }
        }

        // Scene objects get lifecycle calls; prefabs and destroyed objects do not.
        internal bool Live
        {
            get { return !destroyed && activeInHierarchy && !Root.prefab; }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = transform_;
                while (t.parent_ != null)
                {
                    t = t.parent_;
                }
                return t.go;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value)
            {
                return;
            }
            bool was = Live;
            activeSelf_ = value;
            if (was != Live)
            {
                Engine.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform_ is RectTransform))
                {
                    transform_.ReplaceWith(new RectTransform());
                }
                return transform_;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Sync(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Any T gives default here when nothing matches, even a T that is neither a component type
        /// nor an interface; for such a T, Unity's generic GetComponent throws an
        /// ArgumentException.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var list = new List<T>();
            Collect(list, false, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive, false);
            return list.ToArray();
        }

        // Depth first, self first; inactive objects only when asked.
        internal bool Collect<T>(List<T> list, bool includeInactive, bool first)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                    if (first)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in transform_.children)
            {
                if (child.go.Collect(list, includeInactive, first) && first)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
