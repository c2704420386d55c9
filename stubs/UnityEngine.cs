// Stands in for Unity's UnityEngine API (a plain engine for the game's scripts, not Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine.Rendering { internal static class RenderingNamespace { } }

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        internal static int s_NextId;
        internal readonly int m_Id = ++s_NextId;
        internal bool m_Destroyed;
        internal string m_Name = "";

        public string name
        {
            get { return this is Component c ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool ax = Alive(x), ay = Alive(y);
            if (!ax || !ay) return ax == ay;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>
        /// This gives the short type name, as in "Player (GameObject)", while Unity writes the full
        /// name, as in "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, true, position, rotation);
        public static void Destroy(Object obj) => EngineHost.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => EngineHost.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_GameObject;
            // A child's whole hierarchy is kept by marking its root, while Unity only accepts root
            // objects and otherwise warns and keeps nothing.
            if (go != null) go.transform.root.m_GameObject.m_DontDestroy = true;
        }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (var o in EngineHost.FindAll(typeof(T), includeInactive)) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var l = new List<T>();
            foreach (var o in EngineHost.FindAll(typeof(T), includeInactive)) l.Add((T)o);
            return l.ToArray();
        }
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>(false);
    }
#pragma warning restore 660, 661

    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_IsPrefab, m_DontDestroy;
        internal string m_Tag = "Untagged";
        internal int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineHost.Register(this);
            if (components != null) foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        /// <summary>
        /// Any string is accepted as a tag, while Unity rejects a tag that is not defined in its
        /// tag manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        /// <summary>
        /// Any int is accepted, while Unity requires a layer from 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        public void SetActive(bool value) => EngineHost.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => EngineHost.AddComponent(this, componentType);

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in m_Components) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            EngineHost.Collect(this, l, includeInactive, true);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            EngineHost.Collect(this, l, includeInactive, false);
            return l.ToArray();
        }
        internal T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (var go in EngineHost.SceneObjects()) if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        public GameObject gameObject => m_GameObject;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool m_OnEnabled, m_Awoken;
        public bool enabled { get => m_Enabled; set => EngineHost.SetEnabled(this, value); }
        internal bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy;
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal Action m_Update;
        internal bool m_UpdateLooked;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var r = m.GetParameters().Length == 1 ? m.Invoke(this, new[] { value }) : m.Invoke(this, null);
            return StartCoroutine((IEnumerator)r);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines) c.m_Done = true; m_Coroutines.Clear(); }
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.m_Name = "";
            EngineHost.Send(so, "Awake", null);
            EngineHost.Send(so, "OnEnable", null);
            return so;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal double m_ResumeAt;
        internal int m_ResumeFrame;
        internal Coroutine m_WaitFor;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    #region Transform
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.ToEuler(); set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { get => m_LocalRotation.ToEuler(); set => m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 right
        {
            get => rotation * new Vector3(1, 0, 0);
            set => rotation = Quaternion.FromTo(new Vector3(1, 0, 0), value);
        }
        internal Vector3 lossyScale
        {
            get
            {
                var s = m_LocalScale;
                for (var p = m_Parent; p != null; p = p.m_Parent) s = new Vector3(s.x * p.m_LocalScale.x, s.y * p.m_LocalScale.y, s.z * p.m_LocalScale.z);
                return s;
            }
        }
        internal Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }

        internal Vector3 TransformPoint(Vector3 p)
        {
            for (var t = this; t != null; t = t.m_Parent)
                p = Vector3.Add(t.m_LocalRotation * new Vector3(p.x * t.m_LocalScale.x, p.y * t.m_LocalScale.y, p.z * t.m_LocalScale.z), t.m_LocalPosition);
            return p;
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            Vector3 pos = position; Quaternion rot = rotation;
            bool was = m_GameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            EngineHost.ActivityChanged(m_GameObject, was);
        }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_Children) if (c.m_GameObject.m_Name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// The rect is sizeDelta centred on the origin, while in Unity its position follows the
        /// pivot and its size also grows with the parent when the anchors are apart.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
    }

    [Serializable]
    public struct Rect
    {
        [SerializeField] float m_X, m_Y, m_Width, m_Height;
        public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }
    }
    #endregion

    #region Math
    [Serializable]
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        internal float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : new Vector2(0, 0); } }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            var d = target - current; float m = d.magnitude;
            if (m <= maxDistanceDelta || m == 0) return target;
            return current + d * (maxDistanceDelta / m);
        }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
        public float this[int index]
        {
            get => index == 0 ? x : index == 1 ? y : index == 2 ? z : throw new IndexOutOfRangeException();
            set { if (index == 0) x = value; else if (index == 1) y = value; else if (index == 2) z = value; else throw new IndexOutOfRangeException(); }
        }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        internal static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    [Serializable]
    public struct Quaternion
    {
        [SerializeField] internal float x, y, z, w;
        internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Euler(float x, float y, float z)
        {
            const double d = Math.PI / 360;
            double cx = Math.Cos(x * d), sx = Math.Sin(x * d), cy = Math.Cos(y * d), sy = Math.Sin(y * d), cz = Math.Cos(z * d), sz = Math.Sin(z * d);
            var qx = new Quaternion((float)sx, 0, 0, (float)cx);
            var qy = new Quaternion(0, (float)sy, 0, (float)cy);
            var qz = new Quaternion(0, 0, (float)sz, (float)cz);
            return qy * qx * qz;
        }
        internal Vector3 ToEuler()
        {
            double sinX = Math.Clamp(2 * (w * x - y * z), -1.0, 1.0), ex, ey, ez;
            ex = Math.Asin(sinX);
            if (Math.Abs(sinX) < 0.9999)
            {
                ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
            }
            else { ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)); ez = 0; }
            return new Vector3(Deg(ex), Deg(ey), Deg(ez));
        }
        static float Deg(double r) { double a = r * 180 / Math.PI % 360; if (a < 0) a += 360; if (a > 359.9999) a = 0; return (float)a; }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 0 ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : identity;
        }
        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        internal static Quaternion FromTo(Vector3 a, Vector3 b)
        {
            float la = (float)Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z), lb = (float)Math.Sqrt(b.x * b.x + b.y * b.y + b.z * b.z);
            if (la < 1e-6f || lb < 1e-6f) return identity;
            a = new Vector3(a.x / la, a.y / la, a.z / la); b = new Vector3(b.x / lb, b.y / lb, b.z / lb);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z;
            if (dot < -0.999999f) return new Quaternion(0, 0, 1, 0);
            var c = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
            var q = new Quaternion(c.x, c.y, c.z, 1 + dot);
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + (q.y * tz - q.z * ty), v.y + q.w * ty + (q.z * tx - q.x * tz), v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        /// <summary>
        /// Colours count as equal when their channel differences add up to less than 1e-5, while
        /// Unity compares their straight-line distance with 1e-5. For example, r and g each off by
        /// 6e-6 sum to 1.2e-5, so they are unequal here, but they lie about 8.5e-6 apart, so they
        /// are equal in Unity.
        /// </summary>
        public static bool operator ==(Color x, Color y) => Math.Abs(x.r - y.r) + Math.Abs(x.g - y.g) + Math.Abs(x.b - y.b) + Math.Abs(x.a - y.a) < 1e-5f;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
        public static Color clear => new Color(0, 0, 0, 0);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Bounds
    {
        internal Vector3 m_Center, m_Size;
        public Vector3 size { get => m_Size; set => m_Size = value; }
    }

    public static class Mathf
    {
        public const float PI = 3.1415927f;
        public const float Infinity = float.PositiveInfinity;
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Log10(float f) => (float)Math.Log10(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        internal static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Ceil(float f) => (float)Math.Ceiling(f);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    }

    public static class Random
    {
        internal static System.Random s_Rng = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned, although Unity's
        /// float Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Rng.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        internal static float s_Delta, s_Unscaled, s_Time, s_Scale = 1;
        public static float deltaTime => s_Delta;
        public static float unscaledDeltaTime => s_Unscaled;
        public static float time => s_Time;
        /// <summary>
        /// Any value is stored, negative too, while Unity refuses a negative time scale with an
        /// error.
        /// </summary>
        public static float timeScale { get => s_Scale; set => s_Scale = value; }
    }
    #endregion

    #region Misc
    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error, with warnings and errors marked only by a text prefix,
        /// while Unity sends them to its console and log with a log type.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        internal static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Both draw calls do nothing here, while Unity draws the line and sphere in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Application
    {
        /// <summary>
        /// This is a fixed folder under the system temp directory, while Unity's path depends on
        /// the platform and is named after the company and product.
        /// </summary>
        internal static string s_DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        internal static bool s_Quit;
        public static string persistentDataPath => s_DataPath;
        /// <summary>
        /// Only a flag is set, while Unity's Quit shuts down the running player and is ignored in
        /// the Editor.
        /// </summary>
        public static void Quit() => s_Quit = true;
    }

    public static class Input
    {
        internal static Vector2 s_Mouse;
        public static Vector3 mousePosition => s_Mouse;
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
    #endregion

    #region Layers and physics
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        internal static readonly string[] s_Names = new string[32];
        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        public Collider2D collider => m_Collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
    }

    public static class Physics2D
    {
        internal static Vector2 s_Gravity = new Vector2(0, -9.81f);
        public static Vector2 gravity { get => s_Gravity; set => s_Gravity = value; }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, ~4);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => EngineHost.Raycast(origin, direction, distance, layerMask);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => OverlapCircleAll(point, radius, ~4);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) => EngineHost.OverlapCircle(point, radius, layerMask);
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) => EngineHost.Ignore(collider1, collider2);
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] internal Vector2 m_Offset;
        [SerializeField] internal bool m_IsTrigger;
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        // world centre, half extents, radius (< 0 for boxes)
        internal virtual void Shape(out Vector2 c, out Vector2 half, out float r) { c = transform.TransformPoint(m_Offset); half = default; r = 0; }
        /// <summary>
        /// Rotation is left out of the extents, so the box stays aligned with the world axes, while
        /// Unity's box colliders turn with their transform.
        /// </summary>
        internal void Box(Vector2 center, Vector2 size, out Vector2 c, out Vector2 half, out float r)
        {
            var s = transform.lossyScale;
            c = transform.TransformPoint(center);
            half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            r = -1;
        }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] internal Vector2 m_Size = new Vector2(1, 1);
        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override void Shape(out Vector2 c, out Vector2 half, out float r) => Box(m_Offset, m_Size, out c, out half, out r);
    }
    public sealed class CapsuleCollider2D : Collider2D
    {
        [SerializeField] internal Vector2 m_Size = new Vector2(0.5f, 1);
        public Vector2 size { get => m_Size; set => m_Size = value; }
        /// <summary>
        /// The capsule is treated as its bounding box, so the corners beyond its rounded ends count
        /// as solid, unlike Unity's capsule.
        /// </summary>
        internal override void Shape(out Vector2 c, out Vector2 half, out float r) => Box(m_Offset, m_Size, out c, out half, out r);
    }
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] internal float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal override void Shape(out Vector2 c, out Vector2 half, out float r)
        {
            var s = transform.lossyScale;
            c = transform.TransformPoint(m_Offset);
            r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            half = new Vector2(r, r);
        }
    }
    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField] internal Vector2[] m_Points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = (Vector2[])value.Clone(); }
        internal override void Shape(out Vector2 c, out Vector2 half, out float r)
        {
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var p in m_Points) { x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y); }
            // The polygon is replaced by the axis-aligned box around its points. For the default
            // square of half-size 0.5 that is exact, but for a triangle the empty half of the box
            // counts too, unlike Unity.
            Box(m_Offset + new Vector2((x0 + x1) / 2, (y0 + y1) / 2), new Vector2(x1 - x0, y1 - y0), out c, out half, out r);
        }
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] internal float m_GravityScale = 1;
        [SerializeField] internal bool m_IsKinematic;
        [SerializeField] internal RigidbodyConstraints2D m_Constraints;
        internal Vector2 m_Velocity;
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints2D constraints { get => m_Constraints; set => m_Constraints = value; }
    }
    #endregion

    #region Rendering, audio, animation
    public sealed class Texture2D : Object
    {
        internal int m_W, m_H;
        public Texture2D(int width, int height) { m_W = width; m_H = height; }
    }
    public sealed class Sprite : Object
    {
        internal Vector2 m_Size;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { m_Size = new Vector2(rect.width / 100f, rect.height / 100f) };
    }

    public class Renderer : Component
    {
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var sz = this is SpriteRenderer sr && sr.m_Sprite != null ? sr.m_Sprite.m_Size : default;
                // Bounds are centred on the transform and ignore rotation and the sprite's pivot,
                // and any renderer but a SpriteRenderer with a sprite gets size zero, while
                // Unity's world bounds follow the pivot, the rotation and the mesh. For example, a
                // sprite created from a 200 by 100 rect has size (2, 1), and on scale (2, 1, 1)
                // that gives bounds size (4, 1, 0).
                return new Bounds { m_Center = transform.position, m_Size = new Vector3(Math.Abs(sz.x * s.x), Math.Abs(sz.y * s.y), 0) };
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] internal Sprite m_Sprite;
        [SerializeField] internal Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.SceneObjects())
                    if (go.m_Tag == "MainCamera" && go.activeInHierarchy) { var c = go.GetComponent<Camera>(); if (c != null && c.m_Enabled) return c; }
                return null;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            // Screen positions are read as pixels on a 1920 by 1080 screen centred on the camera,
            // and z passes through unchanged, while Unity uses the real screen and the camera's
            // projection and takes z as a distance in front of the camera. For example, (1060,
            // 540, 0) maps to the camera's x plus 100 / PixelsPerUnit.
            return new Vector3((position.x - 960) / EngineHost.PixelsPerUnit + p.x, (position.y - 540) / EngineHost.PixelsPerUnit + p.y, position.z);
        }
    }

    public sealed class AudioClip : Object
    {
        internal float m_Length;
        public float length => m_Length;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { m_Name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] internal AudioClip m_Clip;
        [SerializeField] internal float m_Volume = 1, m_Pitch = 1;
        [SerializeField] internal bool m_Loop, m_PlayOnAwake = true;
        internal bool m_Playing;
        internal float m_PlayTime;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp(value, 0, 1); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool isPlaying => m_Playing;
        public void Play()
        {
            // A disabled source or a missing clip returns silently, while Unity warns when asked
            // to play a disabled source.
            if (m_Clip == null || !isActiveAndEnabled) return;
            m_Playing = true; m_PlayTime = 0;
            EngineHost.s_Audio.Add(this);
        }
        public void Stop() { m_Playing = false; }
        internal override void EngineEnable() { if (m_PlayOnAwake) Play(); }
        internal override void EngineDisable() => Stop();
    }

    public sealed class Animator : Behaviour
    {
        // a clip's parameter: "Name" (bool while true, or trigger), "!Name" (once when the bool turns false), "Name=2" (once when the int is set to 2), "" (entry state, on enable)
        [Serializable]
        internal class Clip
        {
            public string param;
            public int kind, value;
            public float length;
            public bool loop;
            public ClipEvent[] events;
            [NonSerialized] internal bool playing, finished, once;
            [NonSerialized] internal float time;
            [NonSerialized] internal int gen;
        }
        [SerializeField] internal List<Clip> m_Clips = new List<Clip>();
        [SerializeField] internal float m_Speed = 1;
        internal readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        internal readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        internal readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();

        internal void AddClip(string parameter, float length, bool loop, ClipEvent[] events)
        {
            var c = new Clip { param = parameter, length = length, loop = loop, events = events ?? new ClipEvent[0] };
            int eq = parameter.IndexOf('=');
            if (parameter == "") c.kind = 3;
            else if (parameter.StartsWith("!")) { c.kind = 1; c.param = parameter.Substring(1); }
            else if (eq > 0) { c.kind = 2; c.param = parameter.Substring(0, eq); c.value = int.Parse(parameter.Substring(eq + 1)); }
            m_Clips.Add(c);
        }
        void Play(Clip c, bool on, bool once)
        {
            c.playing = on; c.once = once; c.finished = false; c.time = 0; c.gen++;
            if (on) EngineHost.s_Animators.Add(this);
        }

        public float speed { get => m_Speed; set => m_Speed = value; }
        /// <summary>
        /// Any name is stored, known or not, while Unity warns when the parameter does not exist.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            m_Bools.TryGetValue(name, out bool old);
            m_Bools[name] = value;
            if (old == value) return;
            foreach (var c in m_Clips)
                if (c.param == name)
                {
                    if (c.kind == 0) Play(c, value, false);
                    else if (c.kind == 1 && !value) Play(c, true, true);
                }
        }
        /// <summary>
        /// Floats are kept but start no clip, while Unity feeds them to transitions and blend
        /// trees.
        /// </summary>
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public void SetInteger(string name, int value)
        {
            m_Ints.TryGetValue(name, out int old);
            m_Ints[name] = value;
            if (old != value) foreach (var c in m_Clips) if (c.kind == 2 && c.param == name && c.value == value) Play(c, true, true);
        }
        /// <summary>
        /// A trigger plays its clips at once and is not kept, while Unity holds a trigger set until
        /// a transition uses it or ResetTrigger clears it.
        /// </summary>
        public void SetTrigger(string name)
        {
            foreach (var c in m_Clips) if (c.kind == 0 && c.param == name) Play(c, true, true);
        }
        internal override void EngineEnable() { foreach (var c in m_Clips) if (c.kind == 3) Play(c, true, false); }
        internal override void EngineDisable()
        {
            m_Bools.Clear(); m_Floats.Clear(); m_Ints.Clear();
            foreach (var c in m_Clips) { c.playing = c.finished = c.once = false; c.time = 0; c.gen++; }
        }
    }
    #endregion

    #region JsonUtility
    public static class JsonUtility
    {
        /// <summary>
        /// Null fields are left out of the output, while Unity's JsonUtility writes an empty string
        /// for a null string and a default-valued object for a null serializable class field.
        /// </summary>
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, s_Settings);

        class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type t)
            {
                // Arrays and lists keep Json.NET's own contracts, so a bare array works at the top
                // level, which Unity's JsonUtility does not support.
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    return base.CreateContract(t);
                return CreateObjectContract(t);
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                c.Properties.Clear();
                foreach (var f in EngineHost.SerializedFields(t))
                {
                    var p = CreateProperty(f, MemberSerialization.Fields);
                    p.Readable = p.Writable = true;
                    c.Properties.Add(p);
                }
                if (c.DefaultCreator == null || c.DefaultCreatorNonPublic) c.DefaultCreator = () => EngineHost.New(t);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(t))
                {
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }
    }
    #endregion
}
