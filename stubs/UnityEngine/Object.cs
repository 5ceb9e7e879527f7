// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, Transform).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    /// Base of everything the engine owns. A destroyed object compares equal to null.
    public class Object
    {
        static int s_LastId;

        readonly int m_InstanceId = Interlocked.Increment(ref s_LastId);
        string m_Name = string.Empty;
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public int GetInstanceID() { return m_InstanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode() { return m_InstanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Placeholders.Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Placeholders.Instantiate(original, parent, false); }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Placeholders.Instantiate(original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Placeholders.Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Placeholders.Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Placeholders.Instantiate(original, parent, worldPositionStays);
        }

        /// Takes effect at the end of the current (or next) frame; a GameObject goes with its children.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !World.PendingDestroy.Contains(obj))
            {
                World.PendingDestroy.Add(obj);
            }
        }

        /// No scene is ever unloaded here, so every object already survives; only roots may be kept.
        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            GameObject go = component != null ? component.gameObject : target as GameObject;
            if (go != null && go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            }
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            Array.Copy(found, result, found.Length);
            return result;
        }

        /// Objects active in the hierarchy and their components (behaviours also when disabled).
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in World.ActiveObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        readonly RectTransform m_Transform;
        internal bool m_ActiveSelf = true;
        /// False for prefabs, which live outside the world, and for destroyed objects.
        internal bool m_InWorld;
        /// Set on placeholder hierarchies: Find and GetComponent make what is missing.
        internal bool m_Placeholder;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            // Unity gives a plain GameObject a Transform and only UI objects a RectTransform; here
            // every object, UI or not, gets a RectTransform, so casting any transform to
            // RectTransform succeeds.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_InWorld = inWorld;
            if (inWorld)
            {
                World.Roots.Add(m_Transform);
            }
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_Transform.m_Parent;
                return m_ActiveSelf && (parent == null ? m_InWorld : parent.gameObject.activeInHierarchy);
            }
        }

        /// Activating calls Awake (the first time) and OnEnable below; deactivating calls OnDisable
        /// and stops the coroutines there.
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                World.ActiveChanged(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// Inside a placeholder hierarchy the new component's empty fields are filled before Awake.
        public Component AddComponent(Type componentType)
        {
            if (!Placeholders.CanAdd(componentType))
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType.Name + " on " + name);
                return null;
            }
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            component.m_GameObject = this;
            m_Components.Add(component);
            if (m_Placeholder)
            {
                Placeholders.Fill(component);
            }
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                World.Behaviours.Add(behaviour);
                if (activeInHierarchy)
                {
                    behaviour.Activate();
                }
            }
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// Inside a placeholder hierarchy a missing component is added.
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            // Unity's GetComponent never adds anything and gives null for a missing component;
            // this does the same except in a placeholder hierarchy, where the missing component is
            // made through AddComponent.
            return m_Placeholder && Placeholders.CanAdd(type) ? AddComponent(type) : null;
        }

        public T[] GetComponents<T>()
        {
            return m_Components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        /// This object's and its descendants' components, depth first; active objects only unless asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        /// The first object of that name that is active in the hierarchy.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in World.ActiveObjects())
            {
                // Unity treats a name containing '/' as a path through the hierarchy; here the
                // whole string must equal one object's name, so a path such as "Canvas/Panel"
                // finds nothing.
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// Calls the method of that name (any access) on every MonoBehaviour here, passing the value
        /// when the method takes one.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Unity sends no message to an inactive object, but this loop never checks
            // activeInHierarchy, so behaviours on inactive objects receive the call too.
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed)
                {
                    continue;
                }
                MethodInfo one = Reflect.Find(c.GetType(), methodName, 1);
                MethodInfo none = Reflect.Find(c.GetType(), methodName, 0);
                bool fits = one != null && (value == null
                    ? !one.GetParameters()[0].ParameterType.IsValueType
                    : one.GetParameters()[0].ParameterType.IsInstanceOfType(value));
                if (fits && (value != null || none == null))
                {
                    Reflect.Invoke(one, c, new object[] { value });
                }
                else if (none != null)
                {
                    Reflect.Invoke(none, c, null);
                }
                else
                {
                    continue;
                }
                received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        internal override string GetName() { return m_GameObject == null ? base.GetName() : m_GameObject.name; }

        internal override void SetName(string value)
        {
            if (m_GameObject == null)
            {
                base.SetName(value);
            }
            else
            {
                m_GameObject.name = value;
            }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    EnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }

        internal virtual void EnabledChanged()
        {
        }
    }

    /// Position, scale and rotation relative to the parent. Every GameObject has one (a RectTransform).
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_EulerAngles;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform()
        {
        }

        /// Rotation in degrees, each angle kept in [0, 360) as Unity reports it.
        public Vector3 localEulerAngles
        {
            get { return m_EulerAngles; }
            set { m_EulerAngles = new Vector3(Degrees(value.x), Degrees(value.y), Degrees(value.z)); }
        }

        static float Degrees(float angle)
        {
            float d = angle % 360f;
            return d < 0f ? (d + 360f) % 360f : d;
        }

        /// The parent's position plus the local one (no rotation or scale applied).
        public Vector3 position
        {
            // Unity applies the parent's rotation and scale. With a parent at (1,0,0) scaled by 2
            // and a child at local (1,0,0), this gives (2,0,0) where Unity gives (3,0,0).
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// Reparenting can change whether the object is active in the hierarchy, with the callbacks.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant.");
                    return;
                }
            }
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            List<Transform> siblings = Siblings();
            if (siblings != null)
            {
                siblings.Remove(this);
            }
            m_Parent = parent;
            siblings = Siblings();
            if (siblings != null)
            {
                siblings.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            if (was != gameObject.activeInHierarchy)
            {
                World.ActiveChanged(gameObject);
            }
        }

        internal List<Transform> Siblings()
        {
            return m_Parent != null ? m_Parent.m_Children : gameObject.m_InWorld ? World.Roots : null;
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
            }
        }

        /// A child by name, or a path of names separated by '/'. Inside a placeholder hierarchy a
        /// missing child is made.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = current.m_Children.Find(c => c.name == part);
                if (next == null)
                {
                    if (!current.gameObject.m_Placeholder)
                    {
                        return null;
                    }
                    next = Placeholders.NewChild(current.gameObject, part).transform;
                }
                current = next;
            }
            return current;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}
