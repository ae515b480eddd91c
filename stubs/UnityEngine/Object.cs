// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): plain C# objects driven by the stand-in's Engine, with Unity's null rules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        internal bool isDestroyed;
        [SerializeField] string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) { return (object)o == null || o.isDestroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the bare type name, as in "Player (GameObject)", whereas Unity's ToString puts the
        /// namespace-qualified type in the brackets, as in "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        /// <summary>
        /// Does nothing here, unlike Unity, where the object is kept alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Instantiate(original, new Pose(position, rotation));
        }

        public static T FindObjectOfType<T>() where T : Object { return Engine.FindAll<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll<T>().ToArray(); }

        internal Object Copy() { return (Object)MemberwiseClone(); }
    }

    internal struct Pose
    {
        public Vector3 position; public Quaternion rotation;
        public Pose(Vector3 p, Quaternion r) { position = p; rotation = r; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        [SerializeField] bool m_IsActive = true;
        [SerializeField] string m_Tag = "Untagged";
        [SerializeField] int m_Layer;
        Transform myTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool isRect = components.Contains(typeof(RectTransform));
            Attach(isRect ? new RectTransform() : new Transform());
            Engine.AddRoot(this);
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(bool bare) { }

        internal void Attach(Component c)
        {
            c.myGameObject = this;
            if (c is Transform) myTransform = (Transform)c;
            components.Add(c);
        }

        public Transform transform { get { return myTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_IsActive; } }
        public bool activeInHierarchy
        {
            get { return m_IsActive && !isAsset && (myTransform.parent == null || myTransform.parent.gameObject.activeInHierarchy); }
        }
        public string tag { get { return m_Tag; } set { Tags.Check(value); m_Tag = value; } }
        public int layer
        {
            get { return m_Layer; }
            set { if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]"); m_Layer = value; }
        }
        public bool CompareTag(string t) { Tags.Check(t); return m_Tag == t; }

        public void SetActive(bool value)
        {
            if (m_IsActive == value) return;
            bool was = activeInHierarchy;
            m_IsActive = value;
            Engine.OnActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject myGameObject;
        public GameObject gameObject { get { return myGameObject; } }
        public Transform transform { get { return myGameObject.transform; } }
        public override string name { get { return myGameObject.name; } set { myGameObject.name = value; } }
        public string tag { get { return myGameObject.tag; } set { myGameObject.tag = value; } }
        public bool CompareTag(string t) { return myGameObject.CompareTag(t); }
        public T GetComponent<T>() { return myGameObject.GetComponent<T>(); }
        public Component GetComponent(Type t) { return myGameObject.GetComponent(t); }
        public T[] GetComponents<T>() { return myGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return myGameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return myGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return myGameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { myGameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool isAwake, isStarted, isRunning;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled { get { return isRunning; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type;
        /// <summary>
        /// Takes a single required type, whereas Unity's RequireComponent also has constructors for
        /// two and three types.
        /// </summary>
        public RequireComponent(Type type) { m_Type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
