// Stand-in for the Unity engine (UnityEngine.Object, UnityEngine.ScriptableObject): null-aware comparison of
// destroyed objects, names, Destroy, DontDestroyOnLoad and Instantiate (a deep copy of the hierarchy as Unity does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        internal string objectName = "";
        [NonSerialized]
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? (c.go == null ? "" : c.go.objectName) : objectName; }
            set
            {
                if (this is Component c)
                {
                    c.go.objectName = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y))
            {
                return IsNull(x) && IsNull(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other == null ? destroyed : other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyLater(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.go : target as GameObject;
            if (IsNull(go))
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroy = true;
        }

        public static Object Instantiate(Object original)
        {
            return Copier.Instantiate(original, null, true);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Copier.Instantiate(original, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Copier.Instantiate(original, parent, worldPositionStays);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)Activator.CreateInstance(typeof(T), true);
            Engine.Message(so, Engine.AwakeMsg);
            Engine.Message(so, Engine.OnEnableMsg);
            return so;
        }
    }

    // Instantiate as Unity does: new objects through their constructors, then the serialized values copied,
    // references into the copied hierarchy pointed at the copies.
    internal static class Copier
    {
        private static readonly Assembly stubs = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> plain = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                Object single = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = single;
                CopyFields(original, single, map, 0);
                single.objectName = original.objectName + "(Clone)";
                Engine.Message(single, Engine.AwakeMsg);
                Engine.Message(single, Engine.OnEnableMsg);
                return single;
            }
            GameObject root = original is Component comp ? comp.go : (GameObject)original;
            GameObject copy = CreateCopies(root, null, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            copy.objectName = root.objectName + "(Clone)";
            if (parent == null || worldPositionStays)
            {
                copy.transform.localPosition = root.transform.position;
                copy.transform.localScale = root.transform.lossyScale;
            }
            Engine.roots.Add(copy);
            if (parent != null)
            {
                copy.transform.SetParent(parent, worldPositionStays);
            }
            Engine.Refresh(copy);
            return (Object)map[original];
        }

        private static GameObject CreateCopies(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original.objectName, original.transform is RectTransform, false);
            copy.activeSelf = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.parent_ = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component c in original.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in original.transform.children)
            {
                CreateCopies(child.go, copy.transform, map);
            }
            return copy;
        }

        // Game types: the fields Unity serializes; types of the engine stand-in: every field but its bookkeeping.
        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth + 1));
            }
            if (from is IDictionary fd && to is IDictionary td && depth > 0)
            {
                td.Clear();
                foreach (DictionaryEntry e in fd)
                {
                    td[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                }
            }
        }

        private static FieldInfo[] FieldsOf(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] found))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    bool stub = t.Assembly == stubs;
                    if (!stub && IsSystem(t))
                    {
                        continue;
                    }
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsNotSerialized && (stub || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))))
                        {
                            list.Add(f);
                        }
                    }
                }
                found = list.ToArray();
                fields[type] = found;
            }
            return found;
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a serializable class stays null in the copy here; Unity's serializer
            // has no null for such fields and gives the copy a new instance instead.
            if (v == null || v is string || depth > 12)
            {
                return v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum)
            {
                return v;
            }
            if (v is Object)
            {
                return map.TryGetValue(v, out object o) ? o : v;
            }
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate one in d.GetInvocationList())
                {
                    Delegate n = one.Target != null && map.TryGetValue(one.Target, out object target)
                        ? Delegate.CreateDelegate(one.GetType(), target, one.Method) : one;
                    result = Delegate.Combine(result, n);
                }
                return result;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    nl.Add(CopyValue(e, map, depth + 1));
                }
                return nl;
            }
            bool stubType = t.Assembly == stubs;
            if (stubType && t.IsValueType && !t.IsGenericType && IsPlain(t))
            {
                return v;
            }
            if (stubType || (!IsSystem(t) && t.IsSerializable) || (v is IDictionary && t.Assembly == typeof(Dictionary<,>).Assembly && depth > 0))
            {
                // A plain class instance reached twice in the hierarchy keeps one shared copy
                // here. Unity serializes such instances by value, so its clone gets a separate
                // instance for each field that referred to it.
                if (map.TryGetValue(v, out object done))
                {
                    return done;
                }
                object n = t.IsValueType ? Activator.CreateInstance(t) : New(t);
                if (!t.IsValueType)
                {
                    map[v] = n;
                }
                CopyFields(v, n, map, depth);
                return n;
            }
            return v;
        }

        private static object New(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // A struct of the stand-in that holds only plain values (Vector2, Color...) is copied as it is.
        private static bool IsPlain(Type t)
        {
            if (!plain.TryGetValue(t, out bool result))
            {
                result = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    result &= f.FieldType.IsPrimitive || f.FieldType.IsEnum || (f.FieldType.IsValueType && f.FieldType.Assembly == stubs && IsPlain(f.FieldType));
                }
                plain[t] = result;
            }
            return result;
        }

        private static bool IsSystem(Type t)
        {
            string a = t.Assembly.FullName;
            return t.Assembly == typeof(object).Assembly || a.StartsWith("System") || a.StartsWith("Microsoft") || a.StartsWith("netstandard") || a.StartsWith("mscorlib");
        }

        // The field types that Unity serializes.
        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(e);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
            {
                return false;
            }
            return t.Assembly == stubs || (!IsSystem(t) && t.IsSerializable);
        }
    }
}
