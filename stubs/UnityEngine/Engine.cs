// Stand-in for the Unity player (its player loop, scene loading and the lifecycle messages) and UnityEngine.Time.
// `Engine` is the host's side: what the Unity player and editor do for a game.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const double FrameTime = 1.0 / 60.0;
        private const double Epsilon = 1e-9;

        internal const int AwakeMsg = 0, OnEnableMsg = 1, StartMsg = 2, UpdateMsg = 3, LateUpdateMsg = 4, OnDisableMsg = 5, OnDestroyMsg = 6;
        /// <summary>
        /// Only these seven messages are ever sent. Unity's others, such as FixedUpdate, OnGUI or
        /// the physics callbacks, never run here.
        /// </summary>
        private static readonly string[] messageNames = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };
        private static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        // Scene roots (DontDestroyOnLoad ones included) in creation order, and the prefabs.
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static long invokeCount;
        private static List<Component> toStart = new List<Component>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();
        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static int activeScene = -1;
        private static int pendingLoad = -1;
        private static bool building;
        private static bool loading;
        private static bool inFrame;
        internal static long frame;
        internal static double now;

        // Called each frame right after Update (the DOTween replacement advances its tweens here).
        internal static event Action FrameUpdate;

        internal sealed class Invocation
        {
            internal MonoBehaviour target;
            internal MethodInfo method;
            internal double due;
            internal long order;
        }

        // True once Application.Quit was called.
        public static bool QuitRequested { get; internal set; }

        // Registers the code that builds a scene, as the build settings list scenes by index.
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        // Ends everything: destroys all objects (scene, DontDestroyOnLoad, prefabs), forgets scenes, time back
        // to 0, input released, pending invokes and coroutines dropped, the screen as at start, PlayerPrefs read
        // again on next use and Random seeded as at start. For tests.
        public static void Reset()
        {
            inFrame = false;
            building = false;
            loading = false;
            pendingLoad = -1;
            for (int i = 0; i < 3 && roots.Count + prefabs.Count > 0; i++)
            {
                foreach (GameObject g in roots.ToArray())
                {
                    DestroyNow(g);
                }
                foreach (GameObject g in prefabs.ToArray())
                {
                    DestroyNow(g);
                }
            }
            roots.Clear();
            prefabs.Clear();
            toDestroy.Clear();
            toStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            scenes.Clear();
            activeScene = -1;
            frame = 0;
            now = 0;
            QuitRequested = false;
            Input.Reset();
            Screen.Reset();
            PlayerPrefs.Reset();
            // A fixed seed makes every run after Reset draw the same numbers, whereas Unity seeds
            // Random differently on each start.
            Random.InitState(0);
            DG.Tweening.TweenManager.Clear();
            FMOD.Studio.VCA.Reset();
        }

        // One frame of 1/60 s.
        public static void Step()
        {
            frame++;
            now = frame * FrameTime;
            Input.BeginFrame();
            inFrame = true;
            try
            {
                List<Component> starting = toStart;
                toStart = new List<Component>();
                foreach (Component c in starting)
                {
                    if (!c.destroyed && c.enableCalled && !c.started)
                    {
                        c.started = true;
                        if (Message(c, StartMsg) is IEnumerator routine && c is MonoBehaviour mb)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
                CallAll(UpdateMsg);
                FrameUpdate?.Invoke();
                RunInvokes();
                RunCoroutines();
                CallAll(LateUpdateMsg);
                ProcessDestroys();
                LoadPending();
            }
            finally
            {
                inFrame = false;
            }
        }

        // Steps until `seconds` of simulated time have passed or Application.Quit was called.
        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now < end - Epsilon && !QuitRequested)
            {
                Step();
            }
        }

        // Takes the object and its children out of the scene: a prefab (no lifecycle calls, not found by scene
        // queries, kept across loads). Returns it.
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform_.Detach();
            go.prefab = true;
            go.dontDestroy = false;
            prefabs.Add(go);
            return go;
        }

        // Root objects of the loaded scene, DontDestroyOnLoad ones included, in creation order.
        public static List<GameObject> SceneRoots()
        {
            return roots.FindAll(g => !g.destroyed);
        }

        // The object at a path of names from a scene root ("Canvas/Tabs/BuildTab"), active or not; null if none.
        public static GameObject Find(string path)
        {
            // A name may end in "#N": the Nth object of that name among its siblings (clones share names).
            GameObject found = null;
            List<GameObject> candidates = roots.FindAll(g => !g.destroyed);
            foreach (string part in path.Split('/'))
            {
                int hash = part.LastIndexOf('#');
                int nth;
                string name = part;
                if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out nth))
                {
                    nth = 1;
                }
                else
                {
                    name = part.Substring(0, hash);
                }
                found = candidates.FindAll(g => g.objectName == name).ElementAtOrDefault(nth - 1);
                if (found == null)
                {
                    return null;
                }
                candidates = new List<GameObject>();
                for (int i = 0; i < found.transform_.childCount; i++)
                {
                    candidates.Add(found.transform_.GetChild(i).go);
                }
            }
            return found;
        }

        internal static void LoadScene(int index)
        {
            pendingLoad = index;
            // Outside a frame the load happens at once, and inside one it waits for the end of the
            // current Step. Unity's SceneManager.LoadScene instead finishes in the next frame.
            if (!inFrame && !loading)
            {
                LoadPending();
            }
        }

        // The old scene goes (but DontDestroyOnLoad objects), the build action runs, then Awake/OnEnable for the
        // new objects; Destroy()s made meanwhile take effect at the end.
        private static void LoadPending()
        {
            while (pendingLoad >= 0 && !loading)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                if (!scenes.TryGetValue(index, out KeyValuePair<string, Action> scene))
                {
                    Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
                    continue;
                }
                loading = true;
                try
                {
                    foreach (GameObject g in roots.ToArray())
                    {
                        if (!g.dontDestroy)
                        {
                            DestroyNow(g);
                        }
                    }
                    activeScene = index;
                    building = true;
                    try
                    {
                        scene.Value();
                    }
                    finally
                    {
                        building = false;
                    }
                    foreach (GameObject g in roots.ToArray())
                    {
                        Refresh(g);
                    }
                }
                finally
                {
                    loading = false;
                }
                ProcessDestroys();
            }
        }

        // Brings the lifecycle of an object and its children up to date with their activity: Awake (once) and
        // OnEnable for what became active, OnDisable for what became inactive.
        internal static void Refresh(GameObject go)
        {
            if (building)
            {
                return;
            }
            var list = new List<GameObject>();
            All(go, list);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Sync(c);
                }
            }
        }

        internal static void Sync(Component c)
        {
            if (building || c.destroyed)
            {
                return;
            }
            if (c.go.Live)
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    Message(c, AwakeMsg);
                }
                bool enabled = !(c is Behaviour b) || b.enabledSelf;
                if (enabled && !c.enableCalled && !c.destroyed && c.go.Live)
                {
                    c.enableCalled = true;
                    if (!c.started)
                    {
                        toStart.Add(c);
                    }
                    Message(c, OnEnableMsg);
                }
                else if (!enabled && c.enableCalled)
                {
                    Disable(c);
                }
            }
            else
            {
                // Coroutines stop with the object's activity, not with the behaviour's enabled.
                foreach (Coroutine co in coroutines)
                {
                    if (co.owner == (object)c)
                    {
                        co.done = true;
                    }
                }
                if (c.enableCalled)
                {
                    Disable(c);
                }
            }
        }

        private static void Disable(Component c)
        {
            c.enableCalled = false;
            Message(c, OnDisableMsg);
        }

        private static void All(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform_.children.ToArray())
            {
                All(child.go, list);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list)
                {
                    if (!o.destroyed)
                    {
                        DestroyNow(o);
                    }
                }
            }
        }

        // OnDisable, then OnDestroy (for what was ever active), children too; then out of its parent.
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (!destroying.Add(go))
                {
                    return;
                }
                var list = new List<GameObject>();
                All(go, list);
                foreach (GameObject g in list)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.enableCalled)
                        {
                            Disable(c);
                        }
                    }
                }
                foreach (GameObject g in list)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.awoken && !c.destroyed)
                        {
                            Message(c, OnDestroyMsg);
                        }
                    }
                }
                foreach (GameObject g in list)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                go.transform_.Detach();
                destroying.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp.enableCalled)
                {
                    Disable(comp);
                }
                if (comp.awoken)
                {
                    Message(comp, OnDestroyMsg);
                }
                comp.destroyed = true;
                comp.go.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void CallAll(int msg)
        {
            var list = new List<Component>();
            // Components are reached in one fixed order: roots in creation order, each tree depth
            // first. Unity guarantees no order between scripts on different objects.
            foreach (GameObject g in roots.ToArray())
            {
                Gather(g, list, msg);
            }
            foreach (Component c in list)
            {
                if (!c.destroyed && c.enableCalled)
                {
                    Message(c, msg);
                }
            }
        }

        private static void Gather(GameObject go, List<Component> list, int msg)
        {
            if (!go.activeSelf_ || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c.enableCalled && c.started && MessagesOf(c.GetType())[msg] != null)
                {
                    list.Add(c);
                }
            }
            foreach (Transform child in go.transform_.children)
            {
                Gather(child.go, list, msg);
            }
        }

        private static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => i.due <= now + Epsilon);
            if (due.Count == 0)
            {
                return;
            }
            invokes.RemoveAll(i => due.Contains(i));
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
            foreach (Invocation i in due)
            {
                if (!i.target.destroyed && i.target.go.activeInHierarchy)
                {
                    Call(i.target, i.method);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                // Any other yielded value, null included, resumes on the next frame. In Unity,
                // instructions such as WaitForEndOfFrame or WaitForFixedUpdate resume at their own
                // points in the frame instead.
                bool ready = co.wait is Coroutine inner ? inner.done : co.yieldFrame < frame && (!(co.wait is WaitForSeconds) || now >= co.resumeAt - Epsilon);
                if (ready)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Runs a coroutine to its next yield.
        internal static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            co.wait = co.routine.Current;
            co.yieldFrame = frame;
            if (co.wait is WaitForSeconds w)
            {
                co.resumeAt = now + w.seconds;
            }
        }

        // A MonoBehaviour message of the object's class or its bases, any access; null when it has none.
        internal static object Message(Object target, int msg)
        {
            MethodInfo m = MessagesOf(target.GetType())[msg];
            return m == null ? null : Call(target, m);
        }

        private static MethodInfo[] MessagesOf(Type type)
        {
            if (!messages.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[messageNames.Length];
                for (int i = 0; i < found.Length; i++)
                {
                    found[i] = FindMethod(type, messageNames[i]);
                }
                messages[type] = found;
            }
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        // As the player does, an exception in a game's method is logged and the loop goes on.
        private static object Call(Object target, MethodInfo m)
        {
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Simulated seconds from Step, the frame count times 1/60 (0.5 after 30 frames), rather
        /// than Unity's measured, scaled time. Reset sets it back to 0.
        /// </summary>
        public static float time
        {
            get { return (float)Engine.now; }
        }

        public static float deltaTime
        {
            // Always 1/60 s, the length of one Step, unlike Unity, where it is the measured length
            // of the last frame scaled by Time.timeScale.
            get { return 1f / 60f; }
        }

        public static float unscaledDeltaTime
        {
            // Also fixed at 1/60 s, whereas in Unity it is the measured frame length, unaffected
            // by the time scale.
            get { return 1f / 60f; }
        }
    }
}
