// The host-facing part of the stand-in for Unity's API: what Unity's player does and no script calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    public enum PointerKind { Down, Up, Click, Enter, Exit }

    [Serializable]
    public struct ClipEvent
    {
        public float time;
        public string method;
        public object argument;
        public ClipEvent(float _time, string _method, object _argument = null) { time = _time; method = _method; argument = _argument; }
    }

    public static class EngineHost
    {
        public static float PixelsPerUnit = 32;

        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<GameObject> s_Pending = new List<GameObject>();
        static readonly List<(Object obj, double due)> s_Destroys = new List<(Object, double)>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<(string path, bool down)> s_Keys = new List<(string, bool)>();
        static Dictionary<long, (Collider2D a, Collider2D b)> s_Contacts = new Dictionary<long, (Collider2D, Collider2D)>();
        static readonly HashSet<long> s_Ignored = new HashSet<long>();
        internal static readonly HashSet<Animator> s_Animators = new HashSet<Animator>();
        internal static readonly HashSet<AudioSource> s_Audio = new HashSet<AudioSource>();
        static int s_Running, s_Frame;
        static double s_Time;
        internal static string s_ActiveScene = "", s_PendingScene;

        class Invocation { public MonoBehaviour mb; public string name; public double due; public float rate; public bool dead; }

        #region Host API
        public static void Reset()
        {
            foreach (var go in s_Objects) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Behaviours.Clear(); s_Colliders.Clear(); s_Bodies.Clear(); s_StartQueue.Clear(); s_Pending.Clear();
            s_Destroys.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Keys.Clear(); s_Contacts.Clear(); s_Ignored.Clear();
            s_Animators.Clear(); s_Audio.Clear(); s_Scenes.Clear(); s_Order.Clear();
            s_Running = 0; s_Frame = 0; s_Time = 0; s_ActiveScene = ""; s_PendingScene = null; s_ShapeFrame = -1;
            Time.s_Delta = Time.s_Unscaled = Time.s_Time = 0; Time.s_Scale = 1;
            Random.s_Rng = new System.Random();
            Physics2D.s_Gravity = new Vector2(0, -9.81f);
            Array.Clear(LayerMask.s_Names, 0, 32);
            LayerMask.s_Names[0] = "Default"; LayerMask.s_Names[1] = "TransparentFX"; LayerMask.s_Names[2] = "Ignore Raycast";
            LayerMask.s_Names[4] = "Water"; LayerMask.s_Names[5] = "UI";
            Application.s_Quit = false;
            Input.s_Mouse = default;
            PixelsPerUnit = 32;
            InputSystemHost.Reset();
        }
        static EngineHost() { Reset(); }

        public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;
        public static void LoadFirstScene(string name)
        {
            s_Running++;
            try { LoadNow(name); } finally { s_Running--; }
        }
        public static void Step(float dt)
        {
            s_Running++;
            try
            {
                Flush();
                s_Frame++;
                // deltaTime here is dt times timeScale with no upper bound, whereas Unity clamps
                // Time.deltaTime to Time.maximumDeltaTime, a third of a second by default.
                Time.s_Unscaled = dt; Time.s_Delta = dt * Time.s_Scale;
                s_Time += Time.s_Delta; Time.s_Time = (float)s_Time;
                var keys = s_Keys.ToArray(); s_Keys.Clear();
                foreach (var k in keys) { if (k.down) InputSystemHost.Press(k.path); else InputSystemHost.Release(k.path); }
                Starts();
                // Physics runs once per Step on the scaled frame time, whereas Unity steps physics
                // on a fixed timestep (0.02 seconds by default), which can mean several steps or
                // none in one frame.
                Physics(Time.s_Delta);
                Starts();
                // Only Update is sent each frame, whereas Unity also calls FixedUpdate and
                // LateUpdate on scripts; no phase of Step sends either.
                Updates();
                Coroutines();
                Invokes();
                Animators(Time.s_Delta);
                Audio(dt);
                Destroys();
                if (s_PendingScene != null) { var n = s_PendingScene; s_PendingScene = null; LoadNow(n); }
            }
            finally { s_Running--; }
        }
        public static void PressKey(string path) => s_Keys.Add((path, true));
        public static void ReleaseKey(string path) => s_Keys.Add((path, false));
        public static void SetMousePosition(Vector2 pixels) => Input.s_Mouse = pixels;
        public static void SendPointer(GameObject go, PointerKind kind, bool right = false)
        {
            s_Running++;
            try { PointerDispatch.Send(go, kind, right); } finally { s_Running--; }
        }
        public static void MarkPrefab(GameObject go) { go.m_IsPrefab = true; s_Pending.Remove(go); }
        public static void SetExecutionOrder(Type type, int order)
        {
            s_Order[type] = order;
            s_Behaviours.Sort(Compare);
        }
        /// <summary>
        /// The seed drives System.Random, so a seeded sequence differs from what Unity's own
        /// generator gives for the same seed.
        /// </summary>
        public static void SeedRandom(int seed) => Random.s_Rng = new System.Random(seed);
        public static void SetDataPath(string dir) => Application.s_DataPath = dir;
        public static bool QuitRequested => Application.s_Quit;
        public static void SetLayerName(int layer, string name) => LayerMask.s_Names[layer] = name;
        public static void AddClip(Animator anim, string parameter, float length, bool loop, params ClipEvent[] events)
            => anim.AddClip(parameter, length, loop, events);
        #endregion

        #region Objects and messages
        static bool Deferred => s_Running == 0;
        internal static bool IsAsset(GameObject go) => go.transform.root.m_GameObject.m_IsPrefab;
        static int OrderOf(Type t) => s_Order.TryGetValue(t, out int o) ? o : 0;
        static int Compare(Behaviour a, Behaviour b)
        {
            int c = OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType()));
            return c != 0 ? c : a.m_Id.CompareTo(b.m_Id);
        }

        internal static void Register(GameObject go) => s_Objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++) { var go = s_Objects[i]; if (!go.m_Destroyed && !IsAsset(go)) yield return go; }
        }
        internal static IEnumerable<Object> FindAll(Type t, bool includeInactive)
        {
            foreach (var go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (t.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components) if (t.IsInstanceOfType(c)) yield return c;
            }
        }
        internal static void Collect<T>(GameObject go, List<T> list, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            CollectTree(go, list, includeInactive, firstOnly);
        }
        static bool CollectTree<T>(GameObject go, List<T> list, bool inactive, bool first)
        {
            if (!inactive && !go.m_ActiveSelf) return false;
            foreach (var c in go.m_Components) if (c is T t) { list.Add(t); if (first) return true; }
            foreach (var ch in go.m_Transform.m_Children) if (CollectTree(ch.m_GameObject, list, inactive, first)) return true;
            return false;
        }
        static void Tree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var ch in go.m_Transform.m_Children) Tree(ch.m_GameObject, list);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceTransform(go);
                return go.m_Transform;
            }
            var c = AddRaw(go, type);
            if (!go.m_Destroyed && !IsAsset(go) && go.activeInHierarchy && c is Behaviour b)
            {
                if (Deferred) { if (!s_Pending.Contains(go)) s_Pending.Add(go); }
                else ActivateList(new List<Behaviour> { b });
            }
            return c;
        }
        static Component AddRaw(GameObject go, Type type)
        {
            var c = (Component)New(type);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                int i = s_Behaviours.BinarySearch(mb, Comparer<MonoBehaviour>.Create(Compare));
                s_Behaviours.Insert(i < 0 ? ~i : i, mb);
            }
            else if (c is Collider2D col) { s_Colliders.Add(col); s_PhysicsDirty = true; }
            else if (c is Rigidbody2D rb) s_Bodies.Add(rb);
            return c;
        }
        static void ReplaceTransform(GameObject go)
        {
            var o = go.m_Transform;
            var n = new RectTransform { m_GameObject = go, m_LocalPosition = o.m_LocalPosition, m_LocalRotation = o.m_LocalRotation, m_LocalScale = o.m_LocalScale, m_Parent = o.m_Parent };
            n.m_Children.AddRange(o.m_Children);
            foreach (var ch in n.m_Children) ch.m_Parent = n;
            if (o.m_Parent != null) o.m_Parent.m_Children[o.m_Parent.m_Children.IndexOf(o)] = n;
            go.m_Components[0] = n; go.m_Transform = n;
        }
        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            s_PhysicsDirty = true;
            bool was = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            ActivityChanged(go, was);
        }
        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || go.m_Destroyed || IsAsset(go)) return;
            if (now)
            {
                if (Deferred) { if (!s_Pending.Contains(go)) s_Pending.Add(go); }
                else ActivateList(Behaviours(go, false));
            }
            else Deactivate(go);
        }
        static List<Behaviour> Behaviours(GameObject go, bool all)
        {
            var l = new List<Behaviour>();
            if (all || go.activeInHierarchy) CollectTree(go, l, all, false);
            return l;
        }
        static void ActivateList(List<Behaviour> list)
        {
            foreach (var b in list)
            {
                if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy || IsAsset(b.m_GameObject)) continue;
                if (b is MonoBehaviour mb && !mb.m_Awoken)
                {
                    mb.m_Awoken = true;
                    s_StartQueue.Add(mb);
                    Send(mb, "Awake", null);
                }
                if (b.m_Enabled && !b.m_OnEnabled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) EnableNow(b, true);
            }
        }
        static void EnableNow(Behaviour b, bool on)
        {
            b.m_OnEnabled = on;
            if (b is MonoBehaviour mb) Send(mb, on ? "OnEnable" : "OnDisable", null);
            else if (on) b.EngineEnable();
            else b.EngineDisable();
        }
        static void Deactivate(GameObject go)
        {
            foreach (var b in Behaviours(go, true))
            {
                if (b.m_OnEnabled) EnableNow(b, false);
                if (b is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }
        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value) return;
            b.m_Enabled = value;
            s_PhysicsDirty |= b is Collider2D;
            if (b.m_Destroyed || IsAsset(b.m_GameObject)) return;
            if (value && !b.m_OnEnabled && b.m_GameObject.activeInHierarchy && (!(b is MonoBehaviour mb) || mb.m_Awoken)) EnableNow(b, true);
            else if (!value && b.m_OnEnabled) EnableNow(b, false);
        }
        static void Flush()
        {
            if (s_Pending.Count == 0) return;
            var gos = s_Pending.ToArray(); s_Pending.Clear();
            var list = new List<Behaviour>();
            var seen = new HashSet<Behaviour>();
            foreach (var go in gos)
                if (!go.m_Destroyed && !IsAsset(go))
                    foreach (var b in Behaviours(go, false)) if (seen.Add(b)) list.Add(b);
            list.Sort(Compare);
            ActivateList(list);
        }

        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, bool withArg = true)
        {
            var key = (type, name, withArg);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1) continue;
                    if (found == null || (n == 1) == withArg) found = m;
                }
            return s_Methods[key] = found;
        }
        internal static bool Send(object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, arg != null);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Report(target, name, e.InnerException); }
            catch (Exception e) { Report(target, name, e); }
            return true;
        }
        static void Report(object target, string name, Exception e) => Console.Error.WriteLine($"Exception in {target.GetType().Name}.{name}: {e}");
        #endregion

        #region Destroy and Instantiate
        internal static void Destroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            s_Destroys.Add((obj, t > 0 ? s_Time + t : double.NegativeInfinity));
        }
        static void Destroys()
        {
            for (int pass = 0; pass < 8 && s_Destroys.Count > 0; pass++)
            {
                var due = s_Destroys.FindAll(d => d.due <= s_Time + 1e-6);
                if (due.Count == 0) break;
                s_Destroys.RemoveAll(d => d.due <= s_Time + 1e-6);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }
        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                var gos = new List<GameObject>();
                Tree(go, gos);
                bool live = !IsAsset(go);
                if (live && go.activeInHierarchy) Deactivate(go);
                if (live)
                    foreach (var g in gos) foreach (var c in g.m_Components.ToArray())
                            if (c is MonoBehaviour mb && mb.m_Awoken) { mb.StopAllCoroutines(); Send(mb, "OnDestroy", null); }
                foreach (var g in gos) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; s_Objects.Remove(g); }
                var p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.m_OnEnabled) EnableNow(b, false);
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.m_Awoken) Send(mb, "OnDestroy", null); }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else if (!(obj is Component)) obj.m_Destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null)
            {
                var copy = (Object)New(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Object, Object)>();
            var root = CloneTree(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map, 0);
            root.m_Name = src.m_Name + "(Clone)";
            var rt = root.m_Transform;
            if (parent != null) { rt.m_Parent = parent; parent.m_Children.Add(rt); }
            else { rt.m_LocalPosition = src.m_Transform.position; rt.m_LocalRotation = src.m_Transform.rotation; }
            if (place) { rt.position = pos; rt.rotation = rot; }
            if (root.activeInHierarchy && !IsAsset(root))
            {
                if (Deferred) s_Pending.Add(root);
                else ActivateList(Behaviours(root, false));
            }
            return map[original];
        }
        static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map, List<(Object, Object)> pairs)
        {
            var c = new GameObject(g.m_Name, g.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : null)
            { m_Tag = g.m_Tag, m_Layer = g.m_Layer, m_ActiveSelf = g.m_ActiveSelf };
            map[g] = c; map[g.m_Transform] = c.m_Transform;
            pairs.Add((g.m_Transform, c.m_Transform));
            foreach (var comp in g.m_Components)
            {
                if (comp is Transform) continue;
                var n = AddRaw(c, comp.GetType());
                map[comp] = n; pairs.Add((comp, n));
            }
            foreach (var ch in g.m_Transform.m_Children)
            {
                var cc = CloneTree(ch.m_GameObject, map, pairs);
                cc.m_Transform.m_Parent = c.m_Transform;
                c.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return c;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<Type, bool> s_SerTypes = new Dictionary<Type, bool>();
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var list)) return list;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(object) && t.Assembly != typeof(object).Assembly; t = t.BaseType) chain.Insert(0, t);
            list = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)) list.Add(f);
            return s_Fields[type] = list;
        }
        static bool IsSerializable(Type t)
        {
            if (s_SerTypes.TryGetValue(t, out bool r)) return r;
            s_SerTypes[t] = false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEvent(t)) r = true;
            else if (t.IsArray) r = t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) r = IsSerializable(t.GetGenericArguments()[0]);
            else r = !t.IsAbstract && !t.IsInterface && (t.Attributes & TypeAttributes.Serializable) != 0
                    && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
            return s_SerTypes[t] = r;
        }
        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            if (IsEvent(t))
            {
                var ev = New(t);
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        var fv = f.GetValue(v);
                        if (fv is IList fl && fv.GetType().IsGenericType) { var nl = (IList)Activator.CreateInstance(fv.GetType()); foreach (var e in fl) nl.Add(e); fv = nl; }
                        f.SetValue(ev, fv);
                    }
                return ev;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            if (depth > 10) return t.IsValueType ? v : null;
            var n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : New(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }
        #endregion

        #region Coroutines and invokes
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.m_GameObject.activeInHierarchy || IsAsset(mb.m_GameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = mb };
            co.m_Stack.Push(routine);
            mb.m_Coroutines.Add(co);
            s_Coroutines.Add(co);
            Advance(co);
            return co.m_Done ? null : co;   // Unity hands back null for a coroutine that ended in its first run
        }
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(co.m_Owner, "coroutine", e); more = false; co.m_Stack.Clear(); co.m_Stack.Push(top); }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; co.m_Owner.m_Coroutines.Remove(co); return; }
                    continue;
                }
                var y = top.Current;
                co.m_ResumeFrame = s_Frame + 1;
                co.m_ResumeAt = 0;
                if (y is WaitForSeconds w) co.m_ResumeAt = s_Time + w.m_Seconds;
                else if (y is IEnumerator e) { co.m_Stack.Push(e); continue; }
                else if (y is Coroutine c && !c.m_Done) co.m_WaitFor = c;
                return;
            }
        }
        static void Coroutines()
        {
            int n = s_Coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var co = s_Coroutines[i];
                if (co.m_Done) continue;
                if (!Object.Alive(co.m_Owner) || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
                if (co.m_WaitFor != null) { if (!co.m_WaitFor.m_Done) continue; co.m_WaitFor = null; }
                if (s_Frame >= co.m_ResumeFrame && s_Time >= co.m_ResumeAt - 1e-6) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
            => s_Invokes.Add(new Invocation { mb = mb, name = name, due = s_Time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var i in s_Invokes) if (i.mb == (object)mb && (name == null || i.name == name)) i.dead = true;
        }
        static void Invokes()
        {
            int n = s_Invokes.Count;
            for (int k = 0; k < n; k++)
            {
                var i = s_Invokes[k];
                if (i.dead) continue;
                if (!Object.Alive(i.mb)) { i.dead = true; continue; }
                if (s_Time < i.due - 1e-6) continue;
                if (i.rate > 0) i.due += i.rate; else i.dead = true;
                if (!Send(i.mb, i.name, null)) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
            }
            s_Invokes.RemoveAll(i => i.dead);
        }
        #endregion

        #region Frame phases
        static void Starts()
        {
            for (int pass = 0; pass < 10 && s_StartQueue.Count > 0; pass++)
            {
                var q = s_StartQueue.ToArray(); s_StartQueue.Clear();
                Array.Sort(q, Compare);
                bool any = false;
                foreach (var mb in q)
                {
                    if (mb.m_Destroyed) continue;
                    if (!mb.isActiveAndEnabled) { s_StartQueue.Add(mb); continue; }
                    mb.m_Started = true; any = true;
                    Send(mb, "Start", null);
                }
                if (!any) break;
            }
        }
        static void Updates()
        {
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || !mb.isActiveAndEnabled) continue;
                if (!mb.m_UpdateLooked)
                {
                    mb.m_UpdateLooked = true;
                    var m = FindMethod(mb.GetType(), "Update", false);
                    if (m != null && m.GetParameters().Length == 0) mb.m_Update = (Action)m.CreateDelegate(typeof(Action), mb);
                }
                if (mb.m_Update == null) continue;
                try { mb.m_Update(); } catch (Exception e) { Report(mb, "Update", e); }
            }
        }
        static void Animators(float dt)
        {
            foreach (var a in new List<Animator>(s_Animators))
            {
                if (!Object.Alive(a)) { s_Animators.Remove(a); continue; }
                if (!a.isActiveAndEnabled) continue;
                float step = dt * a.m_Speed;
                bool any = false;
                foreach (var c in a.m_Clips.ToArray())
                {
                    if (!c.playing || c.finished) continue;
                    any = true;
                    if (step > 0) RunClip(a, c, step);
                }
                if (!any) s_Animators.Remove(a);
            }
        }
        static void RunClip(Animator a, Animator.Clip c, float step)
        {
            int gen = c.gen;
            float prev = c.time, now = prev + step;
            if (c.loop && c.length > 0)
            {
                while (now >= c.length)
                {
                    if (!Fire(a, c, gen, prev, c.length, true)) return;
                    prev = 0; now -= c.length;
                }
                if (Fire(a, c, gen, prev, now, false)) c.time = now;
            }
            else if (now >= c.length)
            {
                if (!Fire(a, c, gen, prev, c.length, true)) return;
                c.time = c.length;
                if (c.once) { c.playing = false; c.once = false; } else c.finished = true;
            }
            else if (Fire(a, c, gen, prev, now, false)) c.time = now;
        }
        static bool Fire(Animator a, Animator.Clip c, int gen, float from, float to, bool inclusive)
        {
            foreach (var e in c.events)
            {
                if (e.time < from || e.time > to || (!inclusive && e.time == to)) continue;
                bool sent = false;
                foreach (var comp in a.m_GameObject.m_Components.ToArray())
                    if (comp is MonoBehaviour mb && !mb.m_Destroyed) sent |= Send(mb, e.method, e.argument);
                if (!sent) Debug.LogError("AnimationEvent '" + e.method + "' has no receiver on " + a.name);
                if (c.gen != gen || !Object.Alive(a)) return false;
            }
            return true;
        }
        static void Audio(float dt)
        {
            foreach (var s in new List<AudioSource>(s_Audio))
            {
                if (!Object.Alive(s) || !s.m_Playing || !s.isActiveAndEnabled || s.m_Clip == null) { s.m_Playing = s.m_Playing && Object.Alive(s) && s.isActiveAndEnabled && s.m_Clip != null; s_Audio.Remove(s); continue; }
                if (s.m_Loop) continue;
                s.m_PlayTime += dt * Math.Abs(s.m_Pitch);
                if (s.m_PlayTime >= s.m_Clip.m_Length) { s.m_Playing = false; s_Audio.Remove(s); }
            }
        }
        static void LoadNow(string name)
        {
            if (!s_Scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_IsPrefab && !go.m_DontDestroy) DestroyNow(go);
            s_ActiveScene = name;
            int run = s_Running;
            s_Running = 0;
            try { build(); } finally { s_Running = run; }
            Flush();
        }
        #endregion

        #region Physics
        static Rigidbody2D BodyOf(Collider2D c)
        {
            for (var t = c.m_GameObject.m_Transform; t != null; t = t.m_Parent)
                foreach (var comp in t.m_GameObject.m_Components) if (comp is Rigidbody2D rb) return rb;
            return null;
        }
        static List<Collider2D> LiveColliders()
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            var l = new List<Collider2D>(s_Colliders.Count);
            foreach (var c in s_Colliders) if (c.m_Enabled && c.m_GameObject.activeInHierarchy && !IsAsset(c.m_GameObject)) l.Add(c);
            return l;
        }
        static long Key(Collider2D a, Collider2D b) => a.m_Id < b.m_Id ? ((long)a.m_Id << 32) | (uint)b.m_Id : ((long)b.m_Id << 32) | (uint)a.m_Id;
        internal static void Ignore(Collider2D a, Collider2D b) => s_Ignored.Add(Key(a, b));

        struct Shape { public Vector2 c, h; public float r; }
        static Shape ShapeOf(Collider2D col) { col.Shape(out var c, out var h, out float r); return new Shape { c = c, h = h, r = r }; }
        static bool Overlap(Shape a, Shape b)
        {
            if (a.r >= 0 && b.r >= 0) { float dx = a.c.x - b.c.x, dy = a.c.y - b.c.y, rr = a.r + b.r; return dx * dx + dy * dy < rr * rr; }
            if (a.r >= 0 || b.r >= 0)
            {
                var circle = a.r >= 0 ? a : b; var box = a.r >= 0 ? b : a;
                float cx = Math.Clamp(circle.c.x, box.c.x - box.h.x, box.c.x + box.h.x) - circle.c.x;
                float cy = Math.Clamp(circle.c.y, box.c.y - box.h.y, box.c.y + box.h.y) - circle.c.y;
                return cx * cx + cy * cy < circle.r * circle.r;
            }
            return Math.Abs(a.c.x - b.c.x) < a.h.x + b.h.x && Math.Abs(a.c.y - b.c.y) < a.h.y + b.h.y;
        }

        /// <summary>
        /// Only non-kinematic bodies are pushed out of colliders that have no Rigidbody2D. Bodies
        /// never push one another, and no OnCollisionEnter2D, OnCollisionStay2D or
        /// OnCollisionExit2D is sent; Unity does both.
        /// </summary>
        static void Physics(float dt)
        {
            if (dt <= 0) return;
            var live = LiveColliders();
            var bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            var own = new Dictionary<Rigidbody2D, List<Collider2D>>();
            var statics = new List<(Collider2D c, Shape s)>();
            var grid = new Dictionary<int, List<int>>();
            foreach (var c in live)
            {
                var rb = BodyOf(c);
                bodyOf[c] = rb;
                if (c.m_IsTrigger) continue;
                if (rb == null) statics.Add((c, ShapeOf(c)));
                else { if (!own.TryGetValue(rb, out var l)) own[rb] = l = new List<Collider2D>(); l.Add(c); }
            }
            for (int k = 0; k < statics.Count; k++)
            {
                var sh = statics[k].s;
                for (int x = Cell(sh.c.x - sh.h.x), x1 = Cell(sh.c.x + sh.h.x); x <= x1 && x - x1 < 4096; x++)
                {
                    if (!grid.TryGetValue(x, out var l)) grid[x] = l = new List<int>();
                    l.Add(k);
                }
            }
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            foreach (var rb in s_Bodies.ToArray())
            {
                var go = rb.m_GameObject;
                if (!go.activeInHierarchy || IsAsset(go)) continue;
                // Only FreezeAll is honoured. FreezePositionX or FreezePositionY on their own lock
                // nothing, and rotation is never simulated, whereas Unity applies each constraint
                // and rotates bodies that lack FreezeRotation.
                if (rb.m_Constraints == RigidbodyConstraints2D.FreezeAll) { rb.m_Velocity = default; continue; }
                if (!rb.m_IsKinematic) rb.m_Velocity += Physics2D.s_Gravity * (rb.m_GravityScale * dt);
                var t = go.m_Transform;
                t.position = Vector3.Add(t.position, rb.m_Velocity * dt);
                if (rb.m_IsKinematic || !own.TryGetValue(rb, out var cols)) continue;
                s_Rested = false;
                foreach (var c in cols)
                {
                    var cs = ShapeOf(c);
                    for (int x = Cell(cs.c.x - cs.h.x), x1 = Cell(cs.c.x + cs.h.x); x <= x1 && x - x1 < 4096; x++)
                        if (grid.TryGetValue(x, out var near))
                            foreach (int k in near) PushOut(rb, c, ref cs, statics[k].c, statics[k].s);
                }
                if (s_Rested)
                {
                    // friction with the ground (Unity's default material, 0.4) slows a resting body's sideways motion
                    float f = 0.4f * Math.Abs(Physics2D.s_Gravity.y) * rb.m_GravityScale * dt;
                    rb.m_Velocity.x = Math.Abs(rb.m_Velocity.x) <= f ? 0 : rb.m_Velocity.x - Math.Sign(rb.m_Velocity.x) * f;
                }
            }
            Triggers(live, bodyOf);
        }
        /// <summary>
        /// Separation reads only the half-extents h, never the radius, and pushes along the axis of
        /// smaller overlap, so every collider meets the ground as a box; Unity resolves circles and
        /// capsules by their real outlines.
        /// </summary>
        static void PushOut(Rigidbody2D rb, Collider2D c, ref Shape cs, Collider2D s, Shape ss)
        {
            float ox = cs.h.x + ss.h.x - Math.Abs(cs.c.x - ss.c.x), oy = cs.h.y + ss.h.y - Math.Abs(cs.c.y - ss.c.y);
            if (ox <= 0 || oy <= 0 || s_Ignored.Contains(Key(c, s))) return;
            var t = rb.m_GameObject.m_Transform;
            var p = t.position;
            if (ox < oy)
            {
                float sign = cs.c.x < ss.c.x ? -1 : 1;
                p.x += sign * ox;
                if (rb.m_Velocity.x * sign < 0) rb.m_Velocity.x = 0;
            }
            else
            {
                float sign = cs.c.y < ss.c.y ? -1 : 1;
                p.y += sign * oy;
                if (rb.m_Velocity.y * sign < 0) rb.m_Velocity.y = 0;
                s_Rested |= sign > 0;
            }
            t.position = p;
            cs = ShapeOf(c);
        }
        static bool s_Rested;
        static int Cell(float x) => (int)Math.Floor(x / 4);
        // queries see the colliders where the last physics step left them (Unity's default without auto-sync)
        static List<Collider2D> s_Live = new List<Collider2D>();
        static Shape[] s_Shapes = new Shape[0];
        static int s_ShapeFrame = -1;
        internal static bool s_PhysicsDirty;
        static void Snapshot(List<Collider2D> live, Shape[] shapes)
        {
            s_Live = live; s_Shapes = shapes; s_ShapeFrame = s_Frame; s_PhysicsDirty = false;
        }
        static void QueryWorld()
        {
            if (!Deferred && !s_PhysicsDirty && s_ShapeFrame == s_Frame) return;
            var live = LiveColliders();
            var sh = new Shape[live.Count];
            for (int i = 0; i < sh.Length; i++) sh[i] = ShapeOf(live[i]);
            Snapshot(live, sh);
        }
        /// <summary>
        /// Only Enter and Exit are sent, whereas Unity also sends OnTriggerStay2D on every physics
        /// step while a pair overlaps. Unlike Unity, which needs a Rigidbody2D on at least one
        /// side, a pair with no body on either side still triggers here, because the same-body test
        /// passes when both bodies are null.
        /// </summary>
        static void Triggers(List<Collider2D> live, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            int n = live.Count;
            var sh = new Shape[n];
            var idx = new int[n];
            var minX = new float[n];
            for (int i = 0; i < n; i++) { sh[i] = ShapeOf(live[i]); idx[i] = i; minX[i] = sh[i].c.x - sh[i].h.x; }
            Snapshot(live, sh);
            Array.Sort(minX, idx);
            var now = new Dictionary<long, (Collider2D, Collider2D)>();
            for (int ii = 0; ii < n; ii++)
            {
                int i = idx[ii];
                float maxX = sh[i].c.x + sh[i].h.x;
                for (int jj = ii + 1; jj < n; jj++)
                {
                    if (minX[jj] >= maxX) break;
                    int j = idx[jj];
                    Collider2D a = live[i], b = live[j];
                    if (!a.m_IsTrigger && !b.m_IsTrigger) continue;
                    if (a.m_GameObject == (object)b.m_GameObject) continue;
                    var ra = bodyOf[a];
                    if (ra != null && ra == (object)bodyOf[b]) continue;
                    long k = Key(a, b);
                    if (s_Ignored.Contains(k) || !Overlap(sh[i], sh[j])) continue;
                    now[k] = (a, b);
                }
            }
            var old = s_Contacts;
            s_Contacts = now;
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key)) { Notify(kv.Value.a, kv.Value.b, "OnTriggerExit2D"); Notify(kv.Value.b, kv.Value.a, "OnTriggerExit2D"); }
            foreach (var kv in now)
                if (!old.ContainsKey(kv.Key)) { Notify(kv.Value.Item1, kv.Value.Item2, "OnTriggerEnter2D"); Notify(kv.Value.Item2, kv.Value.Item1, "OnTriggerEnter2D"); }
        }
        static void Notify(Collider2D self, Collider2D other, string msg)
        {
            if (!Object.Alive(self)) return;
            var go = self.m_GameObject;
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb && !mb.m_Destroyed) Send(mb, msg, other);
            var rb = BodyOf(self);
            if (rb != null && rb.m_GameObject != (object)go)
                foreach (var c in rb.m_GameObject.m_Components.ToArray()) if (c is MonoBehaviour mb && !mb.m_Destroyed) Send(mb, msg, other);
        }

        static bool Usable(Collider2D c, int mask) => (mask & (1 << c.m_GameObject.m_Layer)) != 0 && c.m_Enabled && !c.m_Destroyed && c.m_GameObject.m_ActiveSelf;
        static bool Near(Shape s, float x0, float y0, float x1, float y1) => s.c.x + s.h.x >= x0 && s.c.x - s.h.x <= x1 && s.c.y + s.h.y >= y0 && s.c.y - s.h.y <= y1;
        internal static RaycastHit2D Raycast(Vector2 o, Vector2 dir, float distance, int mask)
        {
            var d = dir.normalized;
            if (d.x == 0 && d.y == 0) return default;
            if (float.IsInfinity(distance)) distance = 1e6f;
            QueryWorld();
            float best = float.MaxValue; Collider2D hit = null;
            float ex = o.x + d.x * distance, ey = o.y + d.y * distance;
            float x0 = Math.Min(o.x, ex), x1 = Math.Max(o.x, ex), y0 = Math.Min(o.y, ey), y1 = Math.Max(o.y, ey);
            for (int i = 0; i < s_Live.Count; i++)
            {
                var s = s_Shapes[i];
                if (!Near(s, x0, y0, x1, y1)) continue;
                var c = s_Live[i];
                if (!Usable(c, mask)) continue;
                float t = s.r >= 0 ? RayCircle(o, d, s) : RayBox(o, d, s, distance);
                if (t >= 0 && t <= distance && t < best) { best = t; hit = c; }
            }
            // Only the hit collider is filled in, whereas Unity's hit also reports point, normal,
            // distance and fraction.
            return new RaycastHit2D { m_Collider = hit };
        }
        static float RayBox(Vector2 o, Vector2 d, Shape s, float dist)
        {
            float t0 = 0, t1 = dist;
            for (int ax = 0; ax < 2; ax++)
            {
                float oo = ax == 0 ? o.x : o.y, dd = ax == 0 ? d.x : d.y, lo = (ax == 0 ? s.c.x - s.h.x : s.c.y - s.h.y), hi = (ax == 0 ? s.c.x + s.h.x : s.c.y + s.h.y);
                if (Math.Abs(dd) < 1e-9f) { if (oo < lo || oo > hi) return -1; continue; }
                float a = (lo - oo) / dd, b = (hi - oo) / dd;
                if (a > b) (a, b) = (b, a);
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1) return -1;
            }
            return t0;
        }
        static float RayCircle(Vector2 o, Vector2 d, Shape s)
        {
            float ox = o.x - s.c.x, oy = o.y - s.c.y, cc = ox * ox + oy * oy - s.r * s.r;
            if (cc <= 0) return 0;
            float b = ox * d.x + oy * d.y, disc = b * b - cc;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t < 0 ? -1 : t;
        }
        internal static Collider2D[] OverlapCircle(Vector2 p, float r, int mask)
        {
            QueryWorld();
            var probe = new Shape { c = p, h = new Vector2(r, r), r = r };
            var l = new List<Collider2D>();
            for (int i = 0; i < s_Live.Count; i++)
                if (Near(s_Shapes[i], p.x - r, p.y - r, p.x + r, p.y + r) && Usable(s_Live[i], mask) && Overlap(probe, s_Shapes[i])) l.Add(s_Live[i]);
            return l.ToArray();
        }
        #endregion
    }
}
