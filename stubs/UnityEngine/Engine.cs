// Stand-in for the Unity player's runtime: the object registry, script messages in Unity's order
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines,
// deferred Destroy, Instantiate, and scene loading through the host's scene table. The host
// (example/ or a test) registers its scenes and drives frames with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        private static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        private static readonly HashSet<Component> awoken = new HashSet<Component>();
        private static readonly HashSet<Component> enabledCalled = new HashSet<Component>();
        private static readonly HashSet<Component> started = new HashSet<Component>();
        private static List<Component> deferred;
        private static List<Component> unfilled;
        private static float fixedAccumulator;

        /// <summary>The host's scene table: scene name to the code that builds its objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Scene names in build order (the index that LoadLevel(int) and OnLevelWasLoaded use).</summary>
        public static readonly List<string> SceneOrder = new List<string>();
        /// <summary>Called when a scene is asked for that the host's table does not build.</summary>
        public static Action<string> OnMissingScene;
        /// <summary>Every scene load requested, in order (LoadLevel and LoadLevelAsync).</summary>
        public static readonly List<string> LoadRequests = new List<string>();
        /// <summary>Every exception a script threw; like Unity, it is logged and the frame goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static string LoadedLevelName { get; private set; } = "";

        /// <summary>Clears the whole world and the clock (a test starts from here).</summary>
        public static void Reset()
        {
            // Like quitting: every object gets OnDisable and OnDestroy.
            deferred = null;
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList())
                DestroyNow(go);
            objects.Clear(); coroutines.Clear(); pendingDestroy.Clear(); pendingLoads.Clear();
            awoken.Clear(); enabledCalled.Clear(); started.Clear(); deferred = null;
            Scenes.Clear(); SceneOrder.Clear(); LoadRequests.Clear(); Exceptions.Clear();
            OnMissingScene = null; LoadedLevelName = ""; fixedAccumulator = 0;
            Time.Reset(); Input.Reset();
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> WorldObjects() => objects.Where(g => g.InWorld).ToList();
        internal static IEnumerable<Object> FindComponents(Type type, bool includeInactive)
        {
            foreach (var go in WorldObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToList())
                    if (type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        // ---- messages ----
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
            return methodCache[(type, name)] = m;
        }
        /// <summary>Calls a script's message by name, as Unity does; logs what it throws. True if it has it.</summary>
        public static bool Call(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return false;
            try
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg };
                var result = m.Invoke(c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException, c); }
            return true;
        }
        internal static void Report(Exception e, Object context)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + (context != null ? " (in " + context.name + ")" : "") + "\n" + e.StackTrace);
        }

        internal static Component AddComponent(GameObject go, Type type, Action<Component> beforeAwake)
        {
            if (type.IsAbstract || type.IsInterface) type = Concrete(type);
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            beforeAwake?.Invoke(c);
            Activate(c);
            return c;
        }
        private static Type Concrete(Type t)
        {
            if (t == typeof(Collider2D)) return typeof(BoxCollider2D);
            if (t == typeof(Renderer)) return typeof(SpriteRenderer);
            if (t == typeof(UI.Graphic) || t == typeof(UI.MaskableGraphic)) return typeof(UI.Image);
            throw new ArgumentException("no concrete component for " + t.Name);
        }

        /// <summary>While a scene is built, Awake and OnEnable wait until its objects all exist.</summary>
        private static void Activate(Component c)
        {
            if (deferred != null) { deferred.Add(c); return; }
            var go = c.gameObject;
            if (go == null || !go.InWorld || !go.activeInHierarchy || c.destroyed) return;
            if (!awoken.Contains(c))
            {
                awoken.Add(c);
                if (c is MonoBehaviour) Call(c, "Awake");
                if (c.destroyed || !go.activeInHierarchy) return;
            }
            if (c is Behaviour b && b.enabled && !enabledCalled.Contains(c))
            {
                enabledCalled.Add(c);
                if (c is MonoBehaviour) Call(c, "OnEnable");
            }
        }
        private static void Deactivate(Component c, bool stopCoroutines)
        {
            if (enabledCalled.Remove(c) && c is MonoBehaviour) Call(c, "OnDisable");
            if (stopCoroutines && c is MonoBehaviour mb) StopCoroutines(mb);
        }
        internal static void HierarchyActivationChanged(GameObject go)
        {
            var all = new List<Component>();
            void Walk(Transform t) { all.AddRange(t.gameObject.components); foreach (var ch in t.children.ToList()) Walk(ch); }
            Walk(go.transform);
            foreach (var c in all)
            {
                if (c.gameObject.activeInHierarchy) Activate(c);
                else Deactivate(c, true);
            }
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled) Activate(b); else Deactivate(b, false);
        }

        /// <summary>Builds objects with Awake and OnEnable held back until build returns, as a scene load does.</summary>
        public static void Build(Action build)
        {
            var outer = deferred;
            var outerUnfilled = unfilled;
            deferred = new List<Component>();
            unfilled = new List<Component>();
            var mine = deferred;
            try
            {
                build();
                // References are filled once every object of the build exists, so a script finds
                // the scene's one instance of another wherever it was added.
                foreach (var c in unfilled) SceneReferences.Fill(c, 0);
            }
            finally { deferred = outer; unfilled = outerUnfilled; }
            foreach (var c in mine) Activate(c);
        }

        /// <summary>Adds a script to a scene object the way a scene stores it: configure sets what the scene
        /// gives by hand, then every inspector reference still empty is filled (SceneReferences).</summary>
        public static T AddScript<T>(GameObject go, Action<T> configure = null) where T : Component
        {
            return (T)AddComponent(go, typeof(T), c =>
            {
                configure?.Invoke((T)c);
                if (unfilled != null) unfilled.Add(c);
                else SceneReferences.Fill(c, 0);
            });
        }

        /// <summary>Makes a prefab: kept out of the world (no messages, not found), ready to Instantiate.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            var go = new GameObject(name) { isPrefab = true };
            build?.Invoke(go);
            return go;
        }

        // ---- destruction and cloning ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroy.Add((obj, Time.time + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform.children.ToList()) DestroyNow(ch.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }
        private static void DestroyComponent(Component c)
        {
            Deactivate(c, true);
            if (awoken.Remove(c) && c is MonoBehaviour) Call(c, "OnDestroy");
            started.Remove(c);
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component comes back as the same
            // instance in this stub, unlike Unity, whose Instantiate makes a new copy of it, as it
            // does for a ScriptableObject.
            if (srcGo == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneTree(srcGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, position == null);
                if (position != null) copy.transform.position = position.Value;
                if (rotation != null) copy.transform.rotation = rotation.Value;
            });
            return original is GameObject ? copy : map[original];
        }
        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name + (src.transform.parent == null || map.Count == 0 ? "(Clone)" : "")) { tag = src.tag, layer = src.layer };
            go.activeSelf_ = src.activeSelf_;
            map[src] = go;
            map[src.transform] = go.transform;
            var t = (RectTransform)go.transform; var st = (RectTransform)src.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            t.sizeDelta = st.sizeDelta; t.pivot = st.pivot; t.anchorMin = st.anchorMin; t.anchorMax = st.anchorMax;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src.transform.children.ToList())
                CloneTree(ch.gameObject, map).transform.SetParent(go.transform, false);
            foreach (var c in go.components) if (!(c is Transform)) Activate(c);
            return go;
        }
        /// <summary>
        /// This stub copies every instance field of each type up to Object, private and
        /// unserialized ones included, unlike Unity's Instantiate, which copies only serialized
        /// fields and leaves the rest as the new instance's constructor set them.
        /// </summary>
        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "owner" || f.IsInitOnly && t.Assembly == typeof(Engine).Assembly && f.FieldType.IsGenericType) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }
        private static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a && !a.GetType().GetElementType().IsPrimitive)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) copy.Add(Remap(x, map));
                return copy;
            }
            return v;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            if (routine == null) return c;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var x in coroutines.Where(x => ReferenceEquals(x.owner, owner)).ToList()) { x.done = true; coroutines.Remove(x); }
        }
        private static void Advance(Coroutine c)
        {
            while (true)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e, c.owner); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }
        private static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }
        private enum Phase { Fixed, Update, EndOfFrame }
        private static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Phase.Update && Time.time >= c.resumeAt;
                case Coroutine child: return phase == Phase.Update && child.done;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                case CustomYieldInstruction cy: return phase == Phase.Update && !cy.keepWaiting;
                case WWW www: return phase == Phase.Update && www.isDone;
                default: return phase == Phase.Update && c.yieldFrame < Time.frameCount;
            }
        }
        private static void RunCoroutines(Phase phase)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, phase)) Advance(c);
            }
        }
        // ---- the frame ----
        private static List<MonoBehaviour> Running() =>
            objects.Where(g => g.InWorld && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        private static void Each(string message, List<MonoBehaviour> list)
        {
            foreach (var b in list) if (b && b.isActiveAndEnabled) Call(b, message);
        }

        /// <summary>Runs one frame of dt real seconds.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            fixedAccumulator += Time.deltaTime;
            while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Each("FixedUpdate", Running());
                RunCoroutines(Phase.Fixed);
            }
            foreach (var b in Running())
                if (b && b.isActiveAndEnabled && awoken.Contains(b) && started.Add(b)) Call(b, "Start");
            Each("Update", Running());
            RunCoroutines(Phase.Update);
            Each("LateUpdate", Running());
            // OnGUI runs once per frame in this stub, unlike Unity, which calls it once for each
            // GUI event, so usually more than once a frame.
            Each("OnGUI", Running());
            RunCoroutines(Phase.EndOfFrame);
            // Objects passed to Destroy go only after LateUpdate, OnGUI and the end-of-frame
            // coroutines here. Unity destroys them after the Update loop and before rendering, so
            // before WaitForEndOfFrame resumes.
            foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            UpdateLoads();
            Input.EndFrame();
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(string name, bool async)
        {
            LoadRequests.Add(name);
            var op = new AsyncOperation { level = name };
            if (!Scenes.ContainsKey(name))
            {
                OnMissingScene?.Invoke(name);
                return op;
            }
            if (!async) op.allowSceneActivation = true;
            pendingLoads.Add(op);
            return op;
        }
        private static void UpdateLoads()
        {
            foreach (var op in pendingLoads.ToList())
            {
                if (!op.started) { op.started = true; op.progress = 0.9f; continue; }
                if (!op.allowSceneActivation) continue;
                pendingLoads.Remove(op);
                LoadNow(op.level);
                op.progress = 1f;
                op.isDone = true;
            }
        }
        /// <summary>Destroys the old scene's objects (but those kept with DontDestroyOnLoad) and builds name.</summary>
        public static void LoadNow(string name)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad && !g.isPrefab).ToList())
                DestroyNow(go);
            pendingDestroy.RemoveAll(d => !d.obj || d.obj.destroyed);
            LoadedLevelName = name;
            Time.LevelLoaded();
            Build(Scenes[name]);
            int index = SceneOrder.IndexOf(name);
            foreach (var b in Running()) Call(b, "OnLevelWasLoaded", index);
        }
    }
}
