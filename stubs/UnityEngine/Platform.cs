// Stand-in for the Unity engine: Debug, Application, PlayerPrefs, Input, Screen, SystemInfo, WWW, the Android Java
// bridge (AndroidJavaObject/AndroidJavaClass, which only works on Android) and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Engine services outside rendering. Debug sends each message to both of Application's log
    /// events, and PlayerPrefs keeps ints and strings in one JSON file. Input and Screen hold
    /// values set from outside, WWW runs a GET in the background, and the Android bridge throws.
    /// </summary>
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    /// <summary>
    /// Writes nothing itself: each message goes to Application.logMessageReceived(Threaded), unless logging is off.
    /// </summary>
    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message)
        {
            Send(message, LogType.Log);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Send(string.Format(format, args), LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Send(message, LogType.Warning);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Send(string.Format(format, args), LogType.Warning);
        }

        public static void LogError(object message)
        {
            Send(message, LogType.Error);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Send(string.Format(format, args), LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            if (unityLogger.logEnabled)
            {
                Application.Send(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
            }
        }

        static void Send(object message, LogType type)
        {
            if (unityLogger.logEnabled)
            {
                Application.Send(message?.ToString() ?? "Null", new StackTrace(2, false).ToString(), type);
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// This is a fixed value, whereas Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0.0";

        /// <summary>
        /// This is a saves folder under the working directory, unlike Unity's per-platform
        /// location. Its internal setter lets it be moved, and the PlayerPrefs file path follows
        /// it.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("saves");

        /// <summary>Recorded as "open URL: &lt;url&gt;" for the host.</summary>
        public static void OpenURL(string url)
        {
            // Unlike Unity, nothing is opened.
            EngineHost.RecordActivity("open URL: " + url);
        }

        internal static void Send(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath: written on Save, read by EngineHost.Reset.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store s_store = new Store();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            s_store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return s_store.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return s_store.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            s_store.strings.Remove(key);
            s_store.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            s_store.ints.Remove(key);
            s_store.strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return s_store.ints.ContainsKey(key) || s_store.strings.ContainsKey(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_store, Formatting.Indented));
        }
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    /// <summary>Set by the host through EngineHost.</summary>
    public static class Input
    {
        internal static bool s_mouse;
        internal static int s_upFrame = -1;

        public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;

        /// <summary>
        /// Only button 0 is tracked, so any other button reads false, whereas Unity reports each
        /// button.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_mouse;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !s_mouse && s_upFrame == Time.s_frame;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1080 by 1920 unless set, whereas Unity's properties report the real
        /// screen size and have no setter.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;

        /// <summary>
        /// This gives the machine's name, where Unity gives the device's model.
        /// </summary>
        public static string deviceModel => Environment.MachineName;
    }

    /// <summary>A GET request started when made; a coroutine that yields it waits until it is done.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient();
        volatile bool m_done;
        string m_error;

        public WWW(string url)
        {
            _ = Fetch(url);
        }

        async Task Fetch(string url)
        {
            try
            {
                HttpResponseMessage response = await s_http.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            m_done = true;
        }

        public bool isDone => m_done;

        /// <summary>Null while running and after a success.</summary>
        public string error => m_done ? m_error : null;

        /// <summary>Form encoding: spaces as '+', other reserved characters as %xx.</summary>
        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The Java bridge exists on Android alone; here every use of it throws.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public T Call<T>(string methodName, params object[] args)
        {
            throw new NotSupportedException("Java calls run on Android only");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new NotSupportedException("Java calls run on Android only");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new NotSupportedException("Java calls run on Android only");
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new NotSupportedException("Java classes exist on Android only: " + className);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
