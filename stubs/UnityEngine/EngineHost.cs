// Stand-in for the Unity engine: the player loop that Unity runs, driven by the host program (EngineHost), with
// Time, coroutines (Coroutine, YieldInstruction, WaitForSeconds) and the lifecycle calls made by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static int s_frame;

        public static float deltaTime => 0.05f;

        public static float time => (float)(s_frame * 0.05);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_until;
        internal int m_frame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
            m_stack.Push(routine);
        }
    }

    public static class EngineHost
    {
        internal class Invocation
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_time;
        }

        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        internal static List<string> s_guiDrawn = new List<string>();
        internal static string s_guiClick;
        static List<string> s_guiLabels = new List<string>();
        static readonly List<string> s_activity = new List<string>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Texts of GUI.Label/Box/Button drawn in the last frame's OnGUI (empty texts left out).</summary>
        public static IReadOnlyList<string> GuiLabels => s_guiLabels;

        /// <summary>
        /// Destroys every live object (OnDisable/OnDestroy), clears coroutines, invokes, time, input and GUI state, sets
        /// Application.persistentDataPath and the Resources root, and reloads PlayerPrefs from that path.
        /// </summary>
        public static void Reset(string persistentDataPath, string resourcesRoot)
        {
            // Objects made while others are torn down (a singleton looked up in OnDisable) go in a later pass.
            for (int pass = 0; pass < 5 && Object.s_live.Count > 0; pass++)
            {
                foreach (Object o in Object.s_live.ToArray())
                {
                    if (!(o is Component) && !(o is GameObject go && (object)go.transform.m_parent != null))
                    {
                        DestroyNow(o);
                    }
                }
            }
            Object.s_live.ForEach(o => o.m_destroyed = true);
            Object.s_live.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingDestroy.Clear();
            Time.s_frame = 0;
            Input.s_mouse = false;
            Input.s_upFrame = -1;
            Input.deviceOrientation = DeviceOrientation.Portrait;
            GUI.skin = new GUISkin();
            GUI.color = Color.white;
            s_guiLabels = new List<string>();
            s_guiClick = null;
            TakeActivity();
            Debug.unityLogger.logEnabled = true;
            Application.persistentDataPath = Path.GetFullPath(persistentDataPath);
            Resources.Reset(Path.GetFullPath(resourcesRoot));
            PlayerPrefs.Load();
        }

        /// <summary>
        /// Runs frames: Time advances by Time.deltaTime; pending Start() calls, Update(), coroutines, due Invoke()s, then
        /// OnGUI(); objects destroyed during the frame go at its end.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.s_frame++;
                Component[] live = Object.s_live.OfType<Component>().ToArray();
                foreach (Component c in live.Where(c => c.m_on && !c.m_started))
                {
                    c.m_started = true;
                    Call(c, "Start");
                }
                foreach (Component c in live.Where(c => c.m_on && c.m_started))
                {
                    Call(c, "Update");
                }
                foreach (Coroutine co in s_coroutines.ToArray().Where(co => !co.m_done && Ready(co)))
                {
                    Advance(co);
                }
                foreach (Invocation inv in s_invokes.ToArray().Where(inv => Time.time >= inv.m_time - 1e-4f))
                {
                    s_invokes.Remove(inv);
                    if (!Call(inv.m_owner, inv.m_method))
                    {
                        Debug.LogErrorFormat("Trying to Invoke method: {0}.{1} couldn't be called.", inv.m_owner.GetType().Name, inv.m_method);
                    }
                }
                s_guiDrawn = new List<string>();
                foreach (Component c in Object.s_live.OfType<Component>().Where(c => c.m_on).ToArray())
                {
                    Call(c, "OnGUI");
                }
                s_guiLabels = s_guiDrawn;
                s_guiClick = null;
                while (s_pendingDestroy.Count > 0)
                {
                    Object o = s_pendingDestroy[0];
                    s_pendingDestroy.RemoveAt(0);
                    DestroyNow(o);
                }
            }
        }

        /// <summary>OnApplicationPause(paused) on every MonoBehaviour of an active object that has it.</summary>
        public static void SetApplicationPause(bool paused)
        {
            foreach (Component c in Object.s_live.OfType<Component>().Where(c => c.m_awoken && c.gameObject.activeInHierarchy).ToArray())
            {
                Call(c, "OnApplicationPause", paused);
            }
        }

        /// <summary>Input.GetMouseButton(0); after a release Input.GetMouseButtonUp(0) is true during the next frame.</summary>
        public static void SetMouseButton(bool down)
        {
            if (Input.s_mouse && !down)
            {
                Input.s_upFrame = Time.s_frame + 1;
            }
            Input.s_mouse = down;
        }

        public static void SetDeviceOrientation(DeviceOrientation orientation)
        {
            Input.deviceOrientation = orientation;
        }

        /// <summary>Sets a field as a scene would: public or private, declared on the target's type or a base type.</summary>
        public static void SetSerializedField(object target, string fieldName, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(fieldName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        /// <summary>Records what a stand-in was asked to do.</summary>
        public static void RecordActivity(string line)
        {
            lock (s_activity)
            {
                s_activity.Add(line);
            }
        }

        /// <summary>Returns and clears the recorded lines.</summary>
        public static List<string> TakeActivity()
        {
            lock (s_activity)
            {
                var lines = new List<string>(s_activity);
                s_activity.Clear();
                return lines;
            }
        }

        /// <summary>During the next frame's OnGUI, GUI.Button with this text returns true once.</summary>
        public static void ClickGuiButton(string text)
        {
            s_guiClick = text;
        }

        /// <summary>
        /// Brings the components' state in line with their object's activity: Awake once when first active in the
        /// hierarchy, then OnEnable / OnDisable as they become active and enabled or stop being so.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Refresh(Component c)
        {
            if (c.m_destroyed)
            {
                return;
            }
            if (!c.m_awoken && c.gameObject.activeInHierarchy)
            {
                c.m_awoken = true;
                Call(c, "Awake");
            }
            bool on = c.gameObject.activeInHierarchy && c.IsEnabled && !c.m_destroyed;
            if (on != c.m_on)
            {
                c.m_on = on;
                Call(c, on ? "OnEnable" : "OnDisable");
            }
            if (!c.gameObject.activeInHierarchy && c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_coroutines.Where(co => ReferenceEquals(co.m_owner, owner) && (routine == null || co.m_routine == routine)).ToArray())
            {
                co.m_done = true;
                s_coroutines.Remove(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_wait)
            {
                case WaitForSeconds _:
                    return Time.time >= co.m_until - 1e-4f;
                case Coroutine other:
                    return other.m_done;
                case WWW www:
                    return www.isDone;
                default:
                    return Time.s_frame > co.m_frame;
            }
        }

        /// <summary>
        /// Runs the coroutine to its next wait: null (a frame), WaitForSeconds, another Coroutine, a WWW; a yielded
        /// IEnumerator runs nested in it.
        /// </summary>
        internal static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_done = true;
                    break;
                }
                if (co.m_done)
                {
                    return;
                }
                if (!more)
                {
                    co.m_stack.Pop();
                    co.m_done = co.m_stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = top.Current;
                co.m_frame = Time.s_frame;
                co.m_until = Time.time + (co.m_wait is WaitForSeconds w ? w.m_seconds : 0f);
                return;
            }
            s_coroutines.Remove(co);
        }

        static void DestroyNow(Object o)
        {
            if (o.m_destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                List<Transform> all = go.transform.Hierarchy().ToList();
                foreach (Transform t in all)
                {
                    t.gameObject.m_components.ToList().ForEach(Kill);
                }
                go.transform.m_parent?.m_children.Remove(go.transform);
                foreach (Transform t in all)
                {
                    t.gameObject.m_destroyed = true;
                    Object.s_live.Remove(t.gameObject);
                }
                return;
            }
            if (o is Component c)
            {
                Kill(c);
                c.gameObject.m_components.Remove(c);
                return;
            }
            o.m_destroyed = true;
            Object.s_live.Remove(o);
        }

        static void Kill(Component c)
        {
            if (c.m_on)
            {
                c.m_on = false;
                Call(c, "OnDisable");
            }
            if (c.m_awoken)
            {
                Call(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                s_invokes.RemoveAll(inv => ReferenceEquals(inv.m_owner, mb));
            }
            c.m_destroyed = true;
            Object.s_live.Remove(c);
        }

        /// <summary>
        /// Calls the instance method of that name (public or private, here or in a base class) taking the given
        /// arguments; an exception it throws is logged as Unity logs it. False when there is no such method.
        /// </summary>
        internal static bool Call(Object target, string method, params object[] args)
        {
            var key = (target.GetType(), method, args.Length);
            if (!s_methods.TryGetValue(key, out MethodInfo m))
            {
                Type[] types = args.Select(a => a.GetType()).ToArray();
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(method, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
                }
                s_methods[key] = m;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
