// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour (coroutines, Invoke).
// Lifecycle calls (Awake, OnEnable, OnDisable, Start, Update, ...) are made by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [SerializeField] internal List<Component> m_components = new List<Component>();
        [SerializeField] internal Transform m_transform;
        [SerializeField] internal bool m_activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>
        /// Every GameObject has a Transform; typeof(RectTransform) among the components makes it a RectTransform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            AddComponent(typeof(Transform));
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => m_transform;

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy => m_activeSelf && ((object)m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf != value)
            {
                m_activeSelf = value;
                EngineHost.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Serialized fields are filled as Unity's loader leaves them, then Awake/OnEnable run if the object is active.
        /// Adding a RectTransform replaces the Transform, as Unity does.
        /// </summary>
        public Component AddComponent(Type type)
        {
            // RequireComponent and DisallowMultipleComponent on the type are ignored here, whereas
            // Unity adds the required components along with it and refuses a disallowed duplicate.
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            if (c is RectTransform rt)
            {
                Transform old = m_transform;
                if (old is RectTransform)
                {
                    s_live.Remove(c);
                    return old;
                }
                rt.m_parent = old.m_parent;
                rt.m_children = old.m_children;
                rt.m_localPosition = old.m_localPosition;
                rt.localScale = old.localScale;
                rt.localRotation = old.localRotation;
                rt.m_children.ForEach(child => child.m_parent = rt);
                if ((object)old.m_parent != null)
                {
                    old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
                }
                m_components[m_components.IndexOf(old)] = rt;
                m_transform = rt;
                old.m_destroyed = true;
                s_live.Remove(old);
                return rt;
            }
            m_components.Add(c);
            m_transform = m_transform ?? (Transform)c;
            Serialization.FillDefaults(c, 0);
            EngineHost.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return m_components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        /// <summary>
        /// This object and its children depth first; objects inactive in the hierarchy only with includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_transform.Hierarchy().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.m_components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        [SerializeField] internal GameObject m_gameObject;
        internal bool m_awoken, m_on, m_started;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject.transform;

        internal virtual bool IsEnabled => true;

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_enabled = true;

        /// <summary>
        /// Turning it off or on calls OnDisable / OnEnable when the object is active in the hierarchy.
        /// </summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    EngineHost.Refresh(this);
                }
            }
        }

        internal override bool IsEnabled => m_enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; the frame loop resumes it. An inactive object can't start one.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogErrorFormat("Coroutine couldn't be started because the the game object '{0}' is inactive!", name);
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineHost.s_coroutines.Add(co);
            EngineHost.Advance(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutines(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_done = true;
                EngineHost.s_coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.s_invokes.Add(new EngineHost.Invocation { m_owner = this, m_method = methodName, m_time = Time.time + time });
        }
    }
}
