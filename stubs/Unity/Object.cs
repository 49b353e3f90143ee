// Stand-in for the Unity engine's scene objects (UnityEngine): Object, GameObject, Component, Behaviour,
// Transform, RectTransform and the inspector attributes. Not Unity's code: a plain object tree that keeps
// Unity's documented rules where the scripts rely on them (a destroyed object equals null, Destroy takes
// effect at the end of the frame, Instantiate copies the serialized fields and re-points references
// inside the copied hierarchy, messages when an object becomes active or inactive).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Alive(a) ? ReferenceEquals(a, b) : !Alive(b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && !Alive(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        // Takes effect at the end of the frame.
        public static void Destroy(Object o) { if (Alive(o)) Host.destroyQueue.Add(o); }

        /// <summary>
        /// Any object is marked here, a child object included, whereas Unity applies
        /// DontDestroyOnLoad only to root objects or components on them and only warns for the
        /// others.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            if (g != null) g.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        // Copies the hierarchy and its components' serialized fields (public or [SerializeField]);
        // references to objects inside the copied hierarchy point at their copies. The copy keeps the
        // original's local position under the parent and wakes at once if it is active.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or a Component can be copied here; any other Object fails this
            // cast with an InvalidCastException, while Unity's Instantiate also clones other
            // objects such as a ScriptableObject.
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            copy.transform.parentT = parent;
            if (parent != null) parent.children.Add(copy.transform); else Host.roots.Add(copy);
            if (copy.Live) Host.Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var d = new GameObject(s.name, (Transform)Activator.CreateInstance(s.transform.GetType(), true));
            d.activeSelfField = s.activeSelfField;
            map[s] = d;
            map[s.transform] = d.transform;
            foreach (Component c in s.components.Skip(1))
                map[c] = d.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform ch in s.transform.children)
            {
                GameObject dc = CopyTree(ch.gameObject, map);
                dc.transform.parentT = d.transform;
                d.transform.children.Add(dc.transform);
            }
            return d;
        }

        static void CopyFields(Component s, Component d, Dictionary<object, object> map)
        {
            for (Type t = s.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(d, CopyValue(f.GetValue(s), map));
        }

        // Unity's rule for what an object keeps through serialization.
        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType);
        }

        static bool Storable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Storable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
            if (v is UnityEvent e) return e.Copy(map);
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) r.Add(CopyValue(x, map));
                return r;
            }
            // Structs and strings come back as they are, and so do instances of [Serializable]
            // classes: a class-typed field of the copy refers to the same instance as the
            // original's, whereas Unity's copy gets its own instance with the values copied.
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal static bool loadingAsset;     // set by the view reader: what it makes is a prototype
        static int created;
        internal int id = created++;
        internal bool asset;
        internal bool keep, activeSelfField = true;
        internal List<Component> components = new List<Component>();
        Transform tr;

        public GameObject(string name, params Type[] components)
            : this(name, components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform())
        {
            if (!asset) Host.roots.Add(this);
            if (Host.held != null) Host.held.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            asset = loadingAsset;
            tr = (Transform)Attach(t);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        // In the running world (not a prototype), not destroyed, active with all its parents.
        internal bool Live { get { return !asset && !destroyed && activeInHierarchy; } }

        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy { get { return activeSelfField && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = Live;
            activeSelfField = value;
            Host.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type t)
        {
            Component c = Attach((Component)Activator.CreateInstance(t, true));
            if (Host.held != null) Host.held.Add(this);
            else if (Live) Host.WakeSelf(this);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> list, bool all)
        {
            if (!all && !g.activeInHierarchy) return;
            list.AddRange(g.components.OfType<T>());
            foreach (Transform ch in g.tr.children) Collect(ch.gameObject, list, all);
        }

        // Calls the method on every script of this active object (with the value when it takes one).
        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            if (Live)
                foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
                    found |= Host.Call(m, methodName, value == null ? new object[0] : new[] { value });
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // An active object by name, or a path from a root ("Canvas/Window").
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject r in Host.roots.ToArray())
            {
                GameObject g = parts.Length == 1 ? Search(r, name) : r.name == parts[0] ? r.tr.Find(parts[1])?.gameObject : null;
                if (g != null && g.Live) return g;
            }
            return null;
        }

        static GameObject Search(GameObject g, string name)
        {
            if (!g.Live) return null;
            if (g.name == name) return g;
            foreach (Transform ch in g.tr.children) { GameObject r = Search(ch.gameObject, name); if (r != null) return r; }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool awake, live, started;

        // Turning a script on or off on an active object sends OnEnable / OnDisable.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value && go.Live && Host.held == null) Host.WakeSelf(go);
                else if (!value && live) { live = false; Host.Call(this, "OnDisable"); }
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentT; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // World position: no rotation here, so the parents' positions and scales.
        public Vector3 position
        {
            get
            {
                Vector3 p = localPosition;
                for (Transform t = parentT; t != null; t = t.parentT) p = t.localPosition + Vector3.Scale(t.localScale, p);
                return p;
            }
            set { localPosition = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale); }
        }

        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        // A "a/b" path through the children, inactive ones included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.Find(c => c.name == part)) == null) return null;
            return t;
        }

        // Keeps the local position and scale: the scripts pass worldPositionStays false.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.Live;
            if (parentT != null) parentT.children.Remove(this); else Host.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!go.asset) Host.roots.Add(go);
            Host.ActiveChanged(go, was);
        }

        List<Transform> Siblings { get { return parentT != null ? parentT.children : null; } }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>
        /// On a root object (no parent) this does nothing here, while Unity reorders the scene's
        /// root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (Siblings == null) return;
            Siblings.Remove(this);
            Siblings.Insert(Math.Max(0, Math.Min(index, Siblings.Count)), this);
        }
    }

    // A UI object's transform: anchoredPosition is its local x, y; no layout is computed.
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta, offsetMin;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The size goes straight into sizeDelta, which matches Unity only when the anchors on that
        /// axis coincide; Unity subtracts the parent's size times the anchor spread.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
