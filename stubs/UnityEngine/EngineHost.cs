// Stand-in for the Unity engine: the host's side, which no Unity API covers. The program that
// stands in for the player (the example, the tests) uses this class to run frames, to say where
// the Resources folder and the persistent data folder are, to set the screen and platform, to build
// scenes by name and to reset every object between runs. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<(Object obj, double time)> s_pendingDestroy = new List<(Object, double)>();

        /// <summary>The folder that Resources.Load reads (a project's Resources folder).</summary>
        public static string ResourcesRoot { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Register(GameObject go) { s_gameObjects.Add(go); }
        internal static IEnumerable<GameObject> AllGameObjects() { return s_gameObjects.Where(g => !g.m_destroyed).ToArray(); }

        // ---------------------------------------------------------------- messages

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Call(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.m_onEnableCalled) return;
            mb.m_onEnableCalled = true;
            Messages.Call(mb, "OnEnable", null, false);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_onEnableCalled) return;
            mb.m_onEnableCalled = false;
            Messages.Call(mb, "OnDisable", null, false);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down a hierarchy whose active state changed.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var mb in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.m_destroyed) continue;
                if (active) { if (go.activeInHierarchy) Awaken(mb); }
                else
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.Children())
                if (child.gameObject.m_activeSelf) ActivationChanged(child.gameObject, active);
        }

        // ---------------------------------------------------------------- destruction

        internal static void ScheduleDestroy(Object obj, double time) { s_pendingDestroy.Add((obj, time)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
                foreach (var c in go.m_components.ToArray().Reverse()) DestroyComponent(c);
                go.transform.DetachFromParent();
                go.m_destroyed = true;
                s_gameObjects.Remove(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.gameObject.activeInHierarchy) Disable(mb);
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (mb.m_awoken) Messages.Call(mb, "OnDestroy", null, false);
            }
            c.m_destroyed = true;
        }

        // ---------------------------------------------------------------- frames

        /// <summary>The unscaled length of a frame in simulated seconds.</summary>
        public static float FrameTime { get { return Time.frameDelta; } set { Time.frameDelta = value; } }

        /// <summary>A snapshot of the scripts of all live objects.</summary>
        private static MonoBehaviour[] Behaviours()
        {
            return AllGameObjects().SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToArray();
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            return Behaviours().Where(mb => !mb.m_destroyed && mb.enabled && mb.m_awoken && mb.gameObject.activeInHierarchy).ToArray();
        }

        private static void Send(string message)
        {
            foreach (var mb in Running())
                if (!mb.m_destroyed && mb.isActiveAndEnabled && mb.m_started) Messages.Call(mb, message, null, false);
        }

        private static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in Running())
                {
                    if (mb.m_started || mb.m_destroyed || !mb.isActiveAndEnabled) continue;
                    mb.m_started = true;
                    any = true;
                    Messages.Call(mb, "Start", null, true);
                }
            }
        }

        /// <summary>Runs one frame: Start, FixedUpdate steps, Update, Invoke, coroutines, LateUpdate, destruction.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.m_unscaledTime += Time.frameDelta;
            Time.m_time += Time.frameDelta * Time.timeScale;

            RunStarts();
            Time.m_inFixedStep = true;
            try
            {
                while (Time.fixedDeltaTime > 0 && Time.m_fixedTime + Time.fixedDeltaTime <= Time.m_time + 1e-6)
                {
                    Time.m_fixedTime += Time.fixedDeltaTime;
                    Send("FixedUpdate");
                }
            }
            finally { Time.m_inFixedStep = false; }

            Send("Update");
            RunInvokes();
            RunCoroutines();
            Send("LateUpdate");
            RunDestroys();
            RunSceneLoad();
        }

        /// <summary>Runs frames for the given simulated seconds (at least one frame).</summary>
        public static void Run(float seconds)
        {
            double end = Time.m_unscaledTime + seconds - 1e-6;
            do Frame(); while (Time.m_unscaledTime < end);
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        private static void RunInvokes()
        {
            foreach (var mb in Behaviours())
            {
                foreach (var call in mb.m_invokes.ToArray())
                {
                    if (mb.m_destroyed || call.time > Time.m_time + 1e-6 || !mb.m_invokes.Contains(call)) continue;
                    if (call.repeat > 0) call.time += call.repeat; else mb.m_invokes.Remove(call);
                    Messages.Call(mb, call.method, null, false);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (var mb in Behaviours())
                foreach (var c in mb.m_coroutines.ToArray())
                    if (!c.m_done && !mb.m_destroyed && c.Ready) c.Step();
        }

        private static void RunDestroys()
        {
            foreach (var entry in s_pendingDestroy.ToArray())
            {
                if (entry.time > Time.m_time + 1e-6) continue;
                s_pendingDestroy.Remove(entry);
                if (!entry.obj.m_destroyed) DestroyNow(entry.obj);
            }
        }

        // ---------------------------------------------------------------- scenes

        private static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();
        private static int? s_pendingLoad;

        /// <summary>Registers the code that builds a scene's objects; the build index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build) { s_scenes.Add((name, build)); }

        internal static int SceneIndex(string name) { return s_scenes.FindIndex(s => s.name == name); }

        internal static void RequestLoad(int index)
        {
            s_pendingLoad = index;
            Application.isLoadingLevel = true;
        }

        /// <summary>Loads a registered scene as the player does, and runs the frame that carries the load out.</summary>
        public static void LoadScene(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
            Frame();
        }

        /// <summary>
        /// Carries out a requested load: the root objects not kept by DontDestroyOnLoad are destroyed
        /// with their children, the scene is built, and OnLevelWasLoaded(buildIndex) goes
        /// to every running script, the kept ones first. Application.isLoadingLevel was true since the request.
        /// </summary>
        private static void RunSceneLoad()
        {
            if (s_pendingLoad == null) return;
            int index = s_pendingLoad.Value;
            s_pendingLoad = null;
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null && !g.m_dontDestroyOnLoad).ToArray()) DestroyNow(go);
            s_scenes[index].build();
            Application.isLoadingLevel = false;
            foreach (var mb in Running())
                if (!mb.m_destroyed && mb.isActiveAndEnabled) Messages.Call(mb, "OnLevelWasLoaded", index, false);
        }

        // ---------------------------------------------------------------- reset

        /// <summary>Destroys every object and resets time, so that a new run starts clean.</summary>
        public static void Reset()
        {
            foreach (var go in s_gameObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            s_gameObjects.Clear();
            s_pendingDestroy.Clear();
            s_scenes.Clear();
            s_pendingLoad = null;
            Time.Reset();
            Resources.ClearCache();
            Application.Reset();
            Screen.Reset();
            Debug.Reset();
            AudioListener.pause = false;
            ResetHandlers?.Invoke();
        }

        /// <summary>Other parts of the stand-in that keep static state register their reset here.</summary>
        public static event Action ResetHandlers;
    }
}
