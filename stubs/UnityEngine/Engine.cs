// Stand-in for Unity's player loop (no Unity counterpart by this name): the host and the tests call Engine.Step(dt) to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static bool endOfFrame;

        /// <summary>The scene that new objects belong to; the SceneManagement stand-in sets it.</summary>
        public static string CurrentScene = "Main";
        /// <summary>Exceptions thrown by the game's messages, coroutines and invokes, logged and kept as Unity would log them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Runs one frame of dt seconds of unscaled time.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            RunStarts();
            // As Unity does: as many fixed steps as fit in the time that has passed, each FixedUpdate then the physics.
            Time.inFixedStep = true;
            while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var mb in Live()) if (started.Contains(mb)) Call(mb, "FixedUpdate", null);
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.inFixedStep = false;
            foreach (var mb in Live()) if (started.Contains(mb)) Call(mb, "Update", null);
            RunInvokes();
            RunCoroutines(false);
            foreach (var mb in Live()) if (started.Contains(mb)) Call(mb, "LateUpdate", null);
            RunCoroutines(true);
            RunDestroys();
        }

        /// <summary>Runs frames until the condition holds or maxFrames have run; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, float dt = 1f / 30f, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Step(dt);
            return condition();
        }

        /// <summary>Destroys every object and forgets all state: a fresh engine for the next test.</summary>
        public static void Reset()
        {
            // Objects that an OnDestroy makes while the rest go (a Singleton's Instance) go as well.
            for (int pass = 0; pass < 3 && objects.Any(o => !o.destroyed); pass++)
                foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            foreach (var so in assets.ToArray()) DestroyNow(so);
            objects.Clear(); behaviours.Clear(); pendingStart.Clear(); started.Clear(); coroutines.Clear();
            invokes.Clear(); destroys.Clear(); assets.Clear(); Exceptions.Clear();
            CurrentScene = "Main";
            Time.Reset();
            Input.Reset();
        }

        static IEnumerable<MonoBehaviour> Live() => behaviours.ToArray().Where(mb => !mb.destroyed && mb.enabledValue && mb.gameObjectRef.activeInHierarchy);

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> AllObjects() => objects.Where(o => !o.destroyed).ToArray();
        internal static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return assets.Where(a => !a.destroyed && type.IsInstanceOfType(a)).ToArray();
            var gos = AllObjects().Where(g => includeInactive || g.activeInHierarchy);
            if (type == typeof(GameObject)) return gos.ToArray();
            return gos.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        // ---- lifecycle ----
        internal static void Awaken(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                Call(mb, "Awake", null);
                if (mb.destroyed) return;
                pendingStart.Add(mb);
            }
            if (c is Behaviour b && b.enabledValue && b.gameObjectRef.activeInHierarchy) EnableBehaviour(b);
        }

        internal static void EnableBehaviour(Behaviour b)
        {
            if (b.enabledCalled) return;
            b.enabledCalled = true;
            if (b is MonoBehaviour mb) Call(mb, "OnEnable", null);
        }

        internal static void DisableBehaviour(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            if (b is MonoBehaviour mb) Call(mb, "OnDisable", null);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken) Awaken(c);
                else if (c is Behaviour b && b.enabledValue) EnableBehaviour(b);
            }
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go, bool alreadyInactive = false)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) { DisableBehaviour(b); if (b is MonoBehaviour mb) StopCoroutines(mb); }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) Deactivate(child.gameObject, alreadyInactive);
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.transform is RectTransform r) return r;
            var old = go.transform;
            var rt = new RectTransform { gameObjectRef = go };
            rt.CopyFrom(old);
            rt.parentRef = old.parentRef;
            if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            rt.children = old.children;
            foreach (var c in rt.children) c.parentRef = rt;
            go.components[go.components.IndexOf(old)] = rt;
            go.SetTransform(rt);
            old.destroyed = true;
            return rt;
        }

        static void RunStarts()
        {
            foreach (var mb in pendingStart.ToArray())
            {
                if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                if (!mb.enabledValue || !mb.gameObjectRef.activeInHierarchy) continue;
                pendingStart.Remove(mb);
                started.Add(mb);
                if (Call(mb, "Start", null) is IEnumerator routine) StartCoroutine(mb, routine, "Start");
            }
        }

        // ---- messages ----
        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(l => l.GetBaseDefinition() == m.GetBaseDefinition())));
            return methodCache[(type, name)] = list.ToArray();
        }

        /// <summary>Calls a Unity message or an Invoke/SendMessage target by name, as Unity does: exceptions are logged, not thrown.</summary>
        public static object Call(object target, string name, object arg)
        {
            var methods = Methods(target.GetType(), name);
            var m = methods.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? methods.FirstOrDefault();
            if (m == null) return null;
            var ps = m.GetParameters();
            try { return m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, name = name, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner != null && (co.owner.destroyed || !co.owner.gameObjectRef.activeInHierarchy)) { Finish(co); return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.frame = Time.frameCount;
                co.since = Time.time;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool frameEnd)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return frameEnd;
                case WaitForSeconds w: return !frameEnd && Time.time - co.since >= w.seconds;
                case Coroutine other: return !frameEnd && other.done;
                case AsyncOperation a: return !frameEnd && a.isDone;
                default: return !frameEnd && Time.frameCount > co.frame;
            }
        }

        static void RunCoroutines(bool frameEnd)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && Ready(co, frameEnd)) Advance(co);
        }

        internal static void StopCoroutine(Coroutine co) { if (co != null) Finish(co); }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine) { foreach (var co in coroutines.Where(c => c.owner == owner && c.root == routine).ToArray()) Finish(co); }
        internal static void StopCoroutine(MonoBehaviour owner, string name) { foreach (var co in coroutines.Where(c => c.owner == owner && c.name == name).ToArray()) Finish(co); }
        internal static void StopCoroutines(MonoBehaviour owner) { foreach (var co in coroutines.Where(c => c.owner == owner).ToArray()) Finish(co); }

        // ---- Invoke ----
        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) => invokes.Add((owner, method, Time.time + Math.Max(0f, time), repeat));
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Any(i => i.owner == owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.due > Time.time) continue;
                int index = invokes.IndexOf(inv);
                if (index < 0) continue;
                if (inv.repeat > 0f) invokes[index] = (inv.owner, inv.method, inv.due + inv.repeat, inv.repeat);
                else invokes.RemoveAt(index);
                if (inv.owner.isActiveAndEnabled || inv.repeat <= 0f) Call(inv.owner, inv.method, null);
            }
        }

        // ---- Destroy ----
        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
                if (d.due <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    go.transform.parentRef?.children.Remove(go.transform);
                    go.transform.parentRef = null;
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    if (c is Behaviour b) DisableBehaviour(b);
                    DestroyComponent(c);
                    c.gameObjectRef.components.Remove(c);
                    break;
                case ScriptableObject so:
                    Call(so, "OnDisable", null);
                    Call(so, "OnDestroy", null);
                    so.destroyed = true;
                    assets.Remove(so);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                invokes.RemoveAll(i => i.owner == mb);
                if (mb.awoken) Call(mb, "OnDestroy", null);
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
                started.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var soMap = new Dictionary<Object, Object> { [so] = copy };
                CopyFields(so, copy, soMap);
                copy.name = so.name + "(Clone)";
                assets.Add(copy);
                return copy;
            }
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return original.ShallowCopy();
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component src) CopyFields(src, pair.Value, map);
            var rt = root.transform;
            rt.CopyFrom(srcGo.transform);
            if (parent != null) { rt.parentRef = parent; parent.children.Add(rt); root.sceneName = parent.gameObject.sceneName; }
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            else if (parent != null && worldPositionStays) { rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation; }
            Activate(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(true) { name = src.name, tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            go.sceneName = CurrentScene;
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = go;
                if (copy is Behaviour b) b.enabledValue = ((Behaviour)c).enabledValue;
                if (copy is Transform t) { t.CopyFrom((Transform)c); go.SetTransform(t); }
                go.components.Add(copy);
                map[c] = copy;
            }
            Register(go);
            foreach (var child in src.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.parentRef = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Transform) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>As Unity's serializer does for a new component or asset: serialized strings, arrays, lists and
        /// [Serializable] classes that are null get an empty value, so the scripts find them set.</summary>
        internal static void InitSerialized(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.IsInitOnly || !Serialized(f) || f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                         && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(t);
                    InitSerialized(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static bool Serialized(FieldInfo f) => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true));

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                if (f.IsInitOnly && !f.Name.EndsWith("k__BackingField")) continue;
                var v = f.GetValue(src);
                if (Serialized(f)) f.SetValue(dst, CopyValue(v, map, 0));
                else if (v == null || v is string || f.FieldType.IsValueType || v is Object) f.SetValue(dst, v is Object o && map.TryGetValue(o, out var m) ? m : v);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate _: return v;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 8) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsValueType || !type.IsSerializable || type.GetConstructor(Type.EmptyTypes) == null) return v;
            var obj = Activator.CreateInstance(type);
            foreach (var f in Fields(type)) if (!f.IsInitOnly) f.SetValue(obj, CopyValue(f.GetValue(v), map, depth + 1));
            return obj;
        }
    }
}
