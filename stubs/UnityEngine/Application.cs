// Stand-in for the Unity engine (UnityEngine.Application, Screen, Debug, AudioSource,
// AudioListener, AndroidJavaClass): values the host sets, one line a log message on standard
// error, and sound sources that play in simulated time (nothing is heard).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, WSAPlayerX86 = 18, WP8Player = 26, BlackBerryPlayer = 28, PSP2 = 22
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string s_persistentDataPath;

        /// <summary>The player platform of the running OS, unless the host sets another.</summary>
        public static RuntimePlatform platform { get; set; } = DefaultPlatform();
        /// <summary>The host always plays; there is no edit mode here.</summary>
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null) s_persistentDataPath = Path.Combine(Path.GetTempPath(), "cyvatix-data");
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }
        public static string bundleIdentifier { get; set; } = "com.cyvatix.game";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isLoadingLevel { get; internal set; }

        private static RuntimePlatform DefaultPlatform()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
            return RuntimePlatform.LinuxPlayer;
        }

        internal static void Reset()
        {
            platform = DefaultPlatform();
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            isLoadingLevel = false;
        }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160f;
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1280, height = 720, refreshRate = 60 };
        internal static void Reset()
        {
            width = 1280; height = 720; dpi = 160f;
            currentResolution = new Resolution { width = 1280, height = 720, refreshRate = 60 };
        }
    }

    public enum LogType { Error, Warning, Log }

    public static class Debug
    {
        /// <summary>Set by the host; true by default.</summary>
        public static bool isDebugBuild { get; set; } = true;

        /// <summary>Every message logged, for the host to read; EngineHost.Reset clears it.</summary>
        public static event Action<string, LogType> logged;

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void Break() { Write(LogType.Log, "Debug.Break"); }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text.Replace("\n", " "));
            logged?.Invoke(text, type);
        }

        internal static void Reset() { logged = null; isDebugBuild = true; }
    }

    public class AudioSource : Behaviour
    {
        private double m_startTime = double.NaN;
        private AudioClip m_clip;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get; set; } = 1f;

        /// <summary>True from Play until the clip's length has been played in simulated time.</summary>
        public bool isPlaying
        {
            get
            {
                if (double.IsNaN(m_startTime) || m_clip == null || AudioListener.pause) return false;
                return AudioListener.PlayTime - m_startTime < m_clip.length - 1e-6;
            }
        }

        public void Play() { m_startTime = AudioListener.PlayTime; }
        public void Stop() { m_startTime = double.NaN; }
    }

    public static class AudioListener
    {
        private static bool s_pause;
        private static double s_pausedAt, s_pausedTotal;

        /// <summary>Pauses every playing source; each resumes where it left off.</summary>
        public static bool pause
        {
            get { return s_pause; }
            set
            {
                if (value == s_pause) return;
                s_pause = value;
                if (value) s_pausedAt = Time.m_time; else s_pausedTotal += Time.m_time - s_pausedAt;
            }
        }

        /// <summary>The simulated time that has passed while the listener was not paused.</summary>
        internal static double PlayTime { get { return (s_pause ? s_pausedAt : Time.m_time) - s_pausedTotal; } }
    }

    /// <summary>
    /// There is no Java VM here: only java/util/Locale's getDefault().toString() is answered, from
    /// the host's current culture; anything else throws as on a machine without one.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_className;
        internal readonly object m_value;
        internal AndroidJavaObject(string className, object value) { m_className = className; m_value = value; }

        public T Call<T>(string methodName, params object[] args)
        {
            if (m_className == "java/util/Locale" && methodName == "toString" && m_value is CultureInfo culture)
                return (T)(object)culture.Name.Replace('-', '_');
            throw NoVm(m_className + "." + methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (m_className == "java/util/Locale" && methodName == "getDefault" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("java/util/Locale", (object)CultureInfo.CurrentCulture);
            throw NoVm(m_className + "." + methodName);
        }

        /// <summary>No Java reference is held here, so there is nothing to let go.</summary>
        public void Dispose() { }

        internal static Exception NoVm(string what) { return new InvalidOperationException("JNI: no Java VM to call " + what); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, (object)null) { }
    }
}
