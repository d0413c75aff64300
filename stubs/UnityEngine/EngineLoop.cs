// Stands in for the Unity engine: the frame driver (script calls, coroutines, invokes, destroys), Time and Instantiate cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// Host-facing frame driver: the host calls Step() once per frame.
    public static class EngineLoop
    {
        internal static int buildingAssets;
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        sealed class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void Step()
        {
            Time.Advance();
            ProcessDestroys();
            foreach (var b in behaviours.ToArray()) if (!b.started && Runnable(b)) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per Step here, always ahead of Update. Unity instead
            // runs it zero or more times per frame, depending on fixedDeltaTime and how much time
            // has passed.
            foreach (var b in behaviours.ToArray()) if (b.started && Runnable(b)) Call(b, "FixedUpdate");
            foreach (var b in behaviours.ToArray()) if (b.started && Runnable(b)) Call(b, "Update");
            StepRoutines(false);
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || inv.at > Time.time + 1e-4f) continue;
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.rate < 0f) invokes.Remove(inv); else inv.at += Math.Max(inv.rate, 1e-4f);
                if (!Call(inv.owner, inv.method)) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            foreach (var b in behaviours.ToArray()) if (b.started && Runnable(b)) Call(b, "LateUpdate");
            StepRoutines(true);
            ProcessDestroys();
        }

        /// Destroys every live object and resets Time (for tests).
        public static void Reset()
        {
            foreach (var g in GameObject.sceneObjects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            GameObject.sceneObjects.Clear();
            behaviours.Clear(); routines.Clear(); destroys.Clear(); invokes.Clear();
            Time.ResetClock();
            Application.isQuitting = false;
        }

        static bool Runnable(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go != null && b.go.activeInHierarchy; }

        // ---- script calls by name (any access level, as the engine does) ----
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (methodCache.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && list.Count == 0; t = t.BaseType)
                list.AddRange(t.GetMethods(All).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
            return methodCache[key] = list.ToArray();
        }
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            var ms = Methods(type, name);
            // As in Unity, a method taking the value, else one taking nothing (Open() beside Open(uint)), else another.
            return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? ms.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1))
                ?? ms.FirstOrDefault(m => value == null);
        }
        /// Calls a parameterless script method by name; an IEnumerator result runs as a coroutine.
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> plain = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static bool Call(Component c, string name)
        {
            var key = new KeyValuePair<Type, string>(c.GetType(), name);
            MethodInfo m;
            if (!plain.TryGetValue(key, out m)) plain[key] = m = FindMethod(c.GetType(), name, null);
            return m != null && Invoke(c, m, name, null);
        }
        internal static bool CallMessage(Component c, string name, object value)
        {
            var m = FindMethod(c.GetType(), name, value);
            return m != null && Invoke(c, m, name, value);
        }
        static bool Invoke(Component c, MethodInfo m, string name, object value)
        {
            try
            {
                var ps = m.GetParameters();
                object arg = ps.Length == 0 ? null : value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
                var r = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            Type found;
            if (typeCache.TryGetValue(name, out found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return typeCache[name] = t;
            }
            return null;
        }
        internal static bool TypeNamed(Type t, string name) { for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true; return false; }

        // ---- activity: Awake/OnEnable/OnDisable ----
        internal static void Activate(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; behaviours.Add(b); Call(b, "Awake"); }
            if (b.enabled && !b.enabledLive && !b.destroyed && b.go.activeInHierarchy) { b.enabledLive = true; Call(b, "OnEnable"); }
        }
        static void Deactivate(Component c, bool stopRoutines)
        {
            var b = c as MonoBehaviour;
            if (b == null) return;
            if (stopRoutines) b.StopAllCoroutines();
            if (b.enabledLive) { b.enabledLive = false; Call(b, "OnDisable"); }
        }
        internal static void EnabledChanged(Behaviour c)
        {
            var b = c as MonoBehaviour;
            if (b == null || b.go == null || !b.go.wasLive) return;
            if (b.enabled) Activate(b); else Deactivate(b, false);
        }
        internal static void RefreshActive(GameObject go)
        {
            if (go == null || go.destroyed || go.transform.root.gameObject.isAsset) return;
            bool now = go.activeInHierarchy;
            if (now != go.wasLive)
            {
                go.wasLive = now;
                foreach (var c in go.components.ToArray()) if (now) Activate(c); else Deactivate(c, true);
            }
            foreach (var child in go.transform.children.ToArray()) RefreshActive(child.gameObject);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            obj.pendingDestroy = true;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }
        static void ProcessDestroys()
        {
            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time + 1e-4f) { destroys.Remove(d); DestroyNow(d.Key); }
        }
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = g.Subtree(true).ToList();
                foreach (var x in all) { x.wasLive = false; foreach (var c in x.components.ToArray()) Deactivate(c, true); }
                foreach (var x in all) foreach (var c in x.components.ToArray()) Retire(c);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                foreach (var x in all) { x.destroyed = true; GameObject.sceneObjects.Remove(x); }
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                Deactivate(c, true);
                Retire(c);
                if (c.go != null) c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void Retire(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
                invokes.RemoveAll(i => i.owner == b);
            }
            c.destroyed = true;
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName, steppedFrame = Time.frameCount };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            routines.Add(c);
            c.Step();
            return c;
        }
        static void StepRoutines(bool endPhase)
        {
            for (bool again = true; again; )
            {
                again = false;
                foreach (var c in routines.ToArray())
                {
                    if (c.done || c.owner.destroyed) { c.done = true; routines.Remove(c); continue; }
                    if ((endPhase ? c.endSteppedFrame : c.steppedFrame) == Time.frameCount || !c.Ready(endPhase)) continue;
                    if (endPhase) c.endSteppedFrame = Time.frameCount; else c.steppedFrame = Time.frameCount;
                    c.Step();
                    if (c.done) { routines.Remove(c); again = true; }
                }
            }
        }
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == owner && (method == null || i.method == method)); }
    }

    public static class Time
    {
        const float Frame = 1f / 30f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Each Advance moves deltaTime by a fixed 1/30 s times timeScale, so timeScale 0.5 gives
        /// 1/60 every frame. Unity measures deltaTime from the real length of each frame.
        /// </summary>
        public static float deltaTime { get; private set; } = Frame;
        /// <summary>
        /// This is always 1/30 here, whatever timeScale is, rather than the measured real frame
        /// time that Unity reports.
        /// </summary>
        public static float unscaledDeltaTime { get { return Frame; } }
        /// <summary>
        /// Returns deltaTime unsmoothed, while Unity averages recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Advance never reads this value, so it caps nothing here. Unity clamps deltaTime to it.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float time { get; private set; }
        /// <summary>
        /// Equals time here, while Unity's fixedTime advances in fixedDeltaTime steps at the start
        /// of each fixed update.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Follows the simulated unscaled clock rather than wall-clock time as in Unity, so it
        /// stays still between Step calls however long the host waits.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            deltaTime = Frame * timeScale;
            time += deltaTime;
            unscaledTime += Frame;
            frameCount++;
        }
        internal static void ResetClock() { time = 0f; unscaledTime = 0f; frameCount = 0; timeScale = 1f; deltaTime = Frame; }
    }

    /// Instantiate: copies a GameObject with its children, components and serialized fields, remapping inner references.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var ctor = original.GetType().GetConstructor(new[] { original.GetType() });
                var copy = ctor != null ? (Object)ctor.Invoke(new object[] { original }) : original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineLoop.buildingAssets++;
            GameObject root;
            try { root = Build(srcGo, map); } finally { EngineLoop.buildingAssets--; }
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map, 0);
            root.name = srcGo.name + "(Clone)";
            foreach (var g in root.Subtree(true)) { g.isAsset = false; GameObject.sceneObjects.Add(g); }
            if (parent != null) { root.transform.parentT = parent; parent.children.Add(root.transform); }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            EngineLoop.RefreshActive(root);
            return (Object)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.SetSelfActive(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            var t = dst.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cg = Build(child.gameObject, map);
                cg.transform.parentT = t;
                t.children.Add(cg.transform);
            }
            return dst;
        }

        static bool EngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }
        static readonly Type[] internals = { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (internals.Contains(t)) continue;
                bool engine = EngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !Serialized(f)) continue;
                    if (engine) { f.SetValue(dst, Remap(f.GetValue(src), map)); continue; }
                    object v;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out v)) f.SetValue(dst, v);
                }
            }
        }
        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }
        static object Remap(object v, Dictionary<object, object> map)
        {
            object m;
            return v != null && map.TryGetValue(v, out m) ? m : v;
        }
        static bool TryCopy(object v, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            // A null reference is kept as null in the copy, including a null field of a custom
            // [Serializable] class. Unity's serializer would give such a field a new instance on
            // the clone.
            if (v == null || v is string || type.IsPrimitive || type.IsEnum) return true;
            if (v is Object) { result = Remap(v, map); return true; }
            if (type.IsValueType) return true;
            // Once depth passes 7, the field is left as the new instance's constructor set it.
            // Unity's own serializer stops at a nesting depth of 10.
            if (depth > 7) return false;
            if (v is Array arr)
            {
                var et = type.GetElementType();
                var n = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { object e; if (TryCopy(arr.GetValue(i), et, map, depth + 1, out e)) n.SetValue(e, i); }
                result = n;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var n = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) { object e; n.Add(TryCopy(item, et, map, depth + 1, out e) ? e : null); }
                result = n;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !(v is IDictionary) && v.GetType() == type)
            {
                var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, n, map, depth + 1);
                result = n;
                return true;
            }
            return false;
        }
    }
}
