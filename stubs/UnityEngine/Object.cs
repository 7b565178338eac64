// Stand-in for the Unity engine: UnityEngine.Object (every engine object is tracked while alive; a destroyed one
// compares equal to null), Instantiate, Destroy, FindObjectOfType(s), and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661 // == compares liveness as Unity does; Equals stays reference equality

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. The constructor registers each object in s_live, and a null or
    /// destroyed object compares equal to null and converts to false. Instantiate copies a whole
    /// hierarchy and points its internal references at the copy. Destroy only queues the object for
    /// EngineHost, and the Find methods filter s_live by type, liveness and, unless asked
    /// otherwise, activeInHierarchy.
    /// </summary>
    public class Object
    {
        internal static readonly List<Object> s_live = new List<Object>();
        internal bool m_destroyed;
        [SerializeField] internal string m_name = "";

        public Object()
        {
            s_live.Add(this);
        }

        public string name
        {
            get { return this is Component c ? c.gameObject.m_name : m_name; }
            set { if (this is Component c) c.gameObject.m_name = value; else m_name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool Dead(Object o)
        {
            return (object)o == null || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        /// <summary>
        /// A GameObject (or a component's GameObject) is copied with its children and components; every reference in the
        /// copy that pointed into the source hierarchy points at the copy's own objects. Any other Object is copied field by field.
        /// </summary>
        static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.m_name = original.m_name + "(Clone)";
                s_live.Add(copy);
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (Transform t in source.transform.Hierarchy())
            {
                map[t.gameObject] = t.gameObject.MemberwiseClone();
                foreach (Component c in t.gameObject.m_components)
                {
                    map[c] = Activator.CreateInstance(c.GetType(), true);
                }
            }
            // As Unity's copy: components start fresh and take the source's serialized fields.
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (pair.Value is GameObject go)
                {
                    Serialization.Repoint(go, map, 0);
                    s_live.Add(go);
                }
                else
                {
                    Serialization.CopySerialized(pair.Key, pair.Value, map);
                }
            }
            GameObject root = (GameObject)map[source];
            root.m_name = source.m_name + "(Clone)";
            root.transform.m_parent = null;
            root.transform.SetParent(parent, false);
            EngineHost.Refresh(root);
            return (Object)map[original];
        }

        /// <summary>
        /// As in Unity, the object goes at the end of the current frame (OnDisable, OnDestroy).
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                EngineHost.s_pendingDestroy.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T), false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)FindObjectOfType(typeof(T), includeInactive);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            return Find(type, includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return Find(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            return s_live.ToArray().Where(o => type.IsInstanceOfType(o) && !o.m_destroyed && (includeInactive
                || !(o is GameObject || o is Component) || (o as GameObject ?? ((Component)o).gameObject).activeInHierarchy));
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(so, 0);
            return so;
        }
    }
}
