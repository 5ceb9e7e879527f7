// Stand-in for the Unity engine: placeholder prefabs and hierarchies in place of the scene and prefab files.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// A placeholder prefab is named after its path's last segment and carries the MonoBehaviour of
    /// that name, if any. Instantiating it builds a fresh placeholder hierarchy whose components get
    /// their empty serialized fields filled (children, blank assets) before Awake.
    internal static class Placeholders
    {
        const int ArrayLength = 24;
        /// A swing animation (a field whose name holds "Swing") ends before the next ball's hit window.
        const int SwingLength = 8;
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Regex s_ImageOrText = new Regex(@"^(.+?)(Image|Text)(\d*)$");

        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (!s_Prefabs.TryGetValue(path, out prefab))
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                prefab = new GameObject(name, false);
                Type type = FindBehaviourType(name);
                if (type != null)
                {
                    var component = (Component)Activator.CreateInstance(type, true);
                    component.m_GameObject = prefab;
                    prefab.m_Components.Add(component);
                }
                s_Prefabs[path] = prefab;
            }
            return prefab;
        }

        internal static void ClearPrefabs()
        {
            foreach (GameObject prefab in s_Prefabs.Values)
            {
                prefab.m_Destroyed = true;
                prefab.m_Components.ForEach(c => c.m_Destroyed = true);
            }
            s_Prefabs.Clear();
        }

        static Type FindBehaviourType(string name)
        {
            try
            {
                // The game's scripts, in case nothing has loaded them yet.
                Assembly.Load("Assembly-CSharp");
            }
            catch (Exception)
            {
            }
            Assembly engine = typeof(MonoBehaviour).Assembly;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != engine && Array.Find(assembly.GetReferencedAssemblies(), a => a.Name == engine.GetName().Name) == null)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && CanAdd(t))
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        /// Whether AddComponent can make this type.
        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && !typeof(Transform).IsAssignableFrom(type)
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        /// A fresh active placeholder named "<name>(Clone)" with the prefab's components.
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null || !s_Prefabs.ContainsValue(source))
            {
                throw new NotSupportedException("This engine stand-in instantiates placeholder prefabs only, not " + original);
            }
            // Unlike Unity's Instantiate, which copies the original's active state, this stub
            // always gives an active clone, and it only accepts placeholder prefabs. Unity clones
            // any object and throws only on null.
            var clone = new GameObject(source.name + "(Clone)");
            clone.m_Placeholder = true;
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldPositionStays);
            }
            // Each component is added fresh by type, so none of the prefab's field values reach
            // the clone. Unity copies serialized field values into the clone; here any null fields
            // are left to whatever AddComponent does.
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    clone.AddComponent(c.GetType());
                }
            }
            return component != null ? (Object)clone.GetComponent(component.GetType()) : clone;
        }

        internal static GameObject NewChild(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.m_Placeholder = true;
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// "<stem><Image|Text><n>" becomes "<stem><n> <Image|Text>" (MainImage1 -> "Main1 Image");
        /// other names stay.
        internal static string ChildName(string fieldName)
        {
            Match m = s_ImageOrText.Match(fieldName);
            return m.Success ? m.Groups[1].Value + m.Groups[3].Value + " " + m.Groups[2].Value : fieldName;
        }

        /// Fills the component's null serialized fields (public or [SerializeField], not
        /// [NonSerialized]) of the kinds a scene would set: objects, components, sprites, clips, and
        /// arrays of these.
        internal static void Fill(Component component)
        {
            for (Type t = component.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        || f.GetValue(component) != null)
                    {
                        continue;
                    }
                    object value = f.FieldType.IsArray ? MakeArray(component.gameObject, f) : Make(component.gameObject, f.FieldType, f.Name, ChildName(f.Name), true);
                    if (value != null)
                    {
                        f.SetValue(component, value);
                    }
                }
            }
        }

        static Array MakeArray(GameObject owner, FieldInfo field)
        {
            Type element = field.FieldType.GetElementType();
            if (field.FieldType.GetArrayRank() != 1 || !Makes(element))
            {
                return null;
            }
            int length = field.Name.Contains("Swing") ? SwingLength : ArrayLength;
            Array array = Array.CreateInstance(element, length);
            string childName = ChildName(field.Name);
            for (int i = 0; i < length; i++)
            {
                string suffix = " (" + i + ")";
                array.SetValue(Make(owner, element, field.Name + suffix, childName + suffix, false), i);
            }
            return array;
        }

        static bool Makes(Type type)
        {
            return type == typeof(GameObject) || type == typeof(Sprite) || type == typeof(AudioClip)
                || typeof(Transform).IsAssignableFrom(type) || CanAdd(type);
        }

        /// A blank asset, a new child, or (for a component field) an ancestor's component of that type.
        static object Make(GameObject owner, Type type, string assetName, string childName, bool useAncestors)
        {
            bool isTransform = typeof(Transform).IsAssignableFrom(type);
            if (useAncestors && !isTransform && typeof(Component).IsAssignableFrom(type))
            {
                for (Transform t = owner.transform.parent; t != null; t = t.parent)
                {
                    Component found = t.gameObject.m_Components.Find(c => type.IsInstanceOfType(c));
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            if (!Makes(type))
            {
                return null;
            }
            if (type == typeof(Sprite))
            {
                return new Sprite(assetName);
            }
            if (type == typeof(AudioClip))
            {
                return new AudioClip(assetName);
            }
            GameObject child = NewChild(owner, childName);
            if (type == typeof(GameObject))
            {
                return child;
            }
            return isTransform ? child.transform : child.AddComponent(type);
        }
    }
}
