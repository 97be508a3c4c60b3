// EngineHost: not Unity API. The host's side of the stand-in for Unity's player loop, written for this project.
//
// The host (the console player, the tests) drives the engine through this class:
//   EngineHost.Reset();                              fresh engine: no objects, time 0, scene "", input/prefs/resources/scenes cleared
//   EngineHost.RegisterScene("Menu", () => {...});  how to build a scene's objects (registration order = build index)
//   EngineHost.LoadFirstScene("Menu");               sets the active scene and builds it now (no OnLevelWasLoaded, like a player's first scene)
//   EngineHost.RegisterResource("Prefabs/X", go);    what Resources.Load returns; a GameObject becomes a prefab outside the scene
//   EngineHost.SetKey(KeyCode.Escape, true); ...    input state, read by Input from the next frame
//   EngineHost.RunFrame() / RunFrames(n) / RunFor(seconds)
//   EngineHost.Log, Exceptions                       what was logged; exceptions thrown by the game's callbacks (logged, not rethrown)
//
// One frame: Time advances by FrameTime (scaled by Time.timeScale) -> input edges -> Start (components not started yet,
// active and enabled) -> FixedUpdate -> the physics step (trigger messages) -> Update -> Ticked callbacks -> coroutines whose wait is over -> LateUpdate -> OnGUI
// -> WaitForEndOfFrame coroutines -> deferred Destroy -> a pending scene load -> deferred Destroy again.
// Awake and OnEnable run when a component is added to an active object, or when its object becomes active.
//
// For other stand-ins in this assembly: Component's internal Engine* hooks (see Component.cs) are called in that loop;
// `Resetting` is raised at the end of Reset so that static state elsewhere can be cleared.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // ---- settings the host may change ----------------------------------

        /// <summary>Unscaled length of one frame in seconds (default 1/30).</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>What Application.platform reports (default LinuxPlayer).</summary>
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;

        /// <summary>What Application.persistentDataPath reports.</summary>
        public static string PersistentDataPath = DefaultPersistentDataPath();

        /// <summary>Screen.width / Screen.height (default 1920x1080).</summary>
        public static int ScreenWidth = 1920;
        public static int ScreenHeight = 1080;

        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested;

        /// <summary>Every url given to Application.OpenURL.</summary>
        public static List<string> OpenedUrls = new List<string>();

        /// <summary>Every line logged through Debug (and exceptions), as "[Log] text", "[Warning] text", "[Error] text", "[Exception] text".</summary>
        public static List<string> Log = new List<string>();

        /// <summary>Whether logged lines are also written to Console.Out (default true).</summary>
        public static bool EchoLog = true;

        /// <summary>Exceptions thrown by the game's callbacks and coroutines; Unity logs them and goes on, so does this.</summary>
        public static List<Exception> Exceptions = new List<Exception>();

        /// <summary>When true, an exception in a callback is rethrown to the host instead of only logged.</summary>
        public static bool RethrowExceptions;

        /// <summary>The textures GUI.DrawTexture drew in the last frame's OnGUI, in order.</summary>
        public static List<Texture> DrawnTextures = new List<Texture>();

        /// <summary>Called every frame after Update (e.g. Zenject's ITickable). Cleared by Reset.</summary>
        public static event Action Ticked;

        /// <summary>Raised at the end of Reset (not cleared by it), for other stand-ins' static state.</summary>
        public static event Action Resetting;

        public static void AddTickable(Action tick) { Ticked += tick; }
        public static void RemoveTickable(Action tick) { Ticked -= tick; }

        private static string DefaultPersistentDataPath()
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in", "persistent");
        }

        // ---- state -----------------------------------------------------------

        private struct PendingDestroy
        {
            public Object Target;
            public double Due;
        }

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<PendingDestroy> s_destroyQueue = new List<PendingDestroy>();
        private static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();

        internal static string ActiveSceneName = "";
        internal static int ActiveSceneIndex = -1;
        private static bool s_loadPending;
        private static string s_pendingScene;
        private static AsyncOperation s_pendingOperation;

        // ---- reset -----------------------------------------------------------

        /// <summary>A fresh engine: every object gone (no callbacks), time 0, scene "", input, PlayerPrefs, resources,
        /// registered scenes, log and settings back to their defaults, Random reseeded with 0.</summary>
        public static void Reset()
        {
            // As when a player quits: every object is destroyed, with its OnDisable and OnDestroy.
            foreach (var go in s_objects.ToArray())
            {
                if (!go._destroyed) DestroyNow(go);
            }
            foreach (var go in s_objects)
            {
                go._destroyed = true;
                foreach (var c in go._components) c._destroyed = true;
            }
            s_objects.Clear();
            s_destroyQueue.Clear();
            CoroutineRunner.Clear();
            s_scenes.Clear();
            s_resources.Clear();
            ActiveSceneName = "";
            ActiveSceneIndex = -1;
            s_loadPending = false;
            s_pendingScene = null;
            s_pendingOperation = null;

            Time.Reset();
            Input.Reset();
            PlayerPrefs.Clear();
            Random.InitState(0);
            Cursor.visible = true;

            FrameTime = 1f / 30f;
            Platform = RuntimePlatform.LinuxPlayer;
            PersistentDataPath = DefaultPersistentDataPath();
            ScreenWidth = 1920;
            ScreenHeight = 1080;
            QuitRequested = false;
            OpenedUrls = new List<string>();
            Log = new List<string>();
            EchoLog = true;
            Exceptions = new List<Exception>();
            RethrowExceptions = false;
            Ticked = null;
            DrawnTextures = new List<Texture>();

            var r = Resetting;
            if (r != null) r();
        }

        // ---- frames ----------------------------------------------------------

        public static void RunFrame()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();

            foreach (var c in AllComponents())
            {
                if (c._destroyed || c._started || !c._awoken || !c.EngineEnabled || !c._gameObject.activeInHierarchy) continue;
                c._started = true;
                c.EngineStart();
            }
            // The fixed step is the frame: FixedUpdate runs once a frame, before Update, with the frame's deltaTime.
            foreach (var c in AllComponents())
                if (Runnable(c)) c.EngineFixedUpdate();
            Physics.FixedStep();
            foreach (var c in AllComponents())
                if (Runnable(c)) c.EngineUpdate();

            var ticked = Ticked;
            if (ticked != null)
            {
                foreach (Action tick in ticked.GetInvocationList())
                {
                    try { tick(); }
                    catch (Exception e) { ReportException(e, null); }
                }
            }

            CoroutineRunner.Resume(false);

            foreach (var c in AllComponents())
                if (Runnable(c)) c.EngineLateUpdate();
            DrawnTextures.Clear();
            foreach (var c in AllComponents())
                if (Runnable(c)) c.EngineOnGUI();

            CoroutineRunner.Resume(true);
            ProcessDestroys();
            ProcessSceneLoad();
            ProcessDestroys();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        /// <summary>Runs frames until that many seconds of game (scaled) time have passed; frames where Time.timeScale is 0
        /// count their unscaled time instead, so a paused game still returns. Returns the number of frames run.</summary>
        public static int RunFor(float seconds)
        {
            double elapsed = 0;
            int frames = 0;
            while (elapsed < seconds - Time.Epsilon)
            {
                RunFrame();
                frames++;
                elapsed += Time.timeScale > 0f ? Time.deltaTime : Time.unscaledDeltaTime;
            }
            return frames;
        }

        private static bool Runnable(Component c)
        {
            return !c._destroyed && c._started && c.EngineEnabled && c._gameObject.activeInHierarchy;
        }

        private static List<Component> AllComponents()
        {
            var list = new List<Component>();
            foreach (var go in s_objects.ToArray())
                foreach (var c in go._components)
                    list.Add(c);
            return list;
        }

        // ---- objects ---------------------------------------------------------

        /// <summary>The scene's objects in creation order (the live list: do not call game code while walking it).</summary>
        internal static List<GameObject> SceneObjects()
        {
            return s_objects;
        }

        /// <summary>A copy of the scene's objects in creation order, safe to walk while calling game code.</summary>
        internal static GameObject[] SceneObjectsSnapshot()
        {
            return s_objects.ToArray();
        }

        internal static void AddToScene(GameObject go)
        {
            if (!go._inScene && !go._destroyed)
            {
                go._inScene = true;
                s_objects.Add(go);
            }
            foreach (var child in go.transform._children) AddToScene(child._gameObject);
        }

        internal static void RemoveFromScene(GameObject go)
        {
            if (go._inScene)
            {
                go._inScene = false;
                s_objects.Remove(go);
            }
            foreach (var child in go.transform._children) RemoveFromScene(child._gameObject);
        }

        /// <summary>A GameObject outside the scene, as a prefab asset: its components get no callbacks, Find does not see it,
        /// scene loads keep it. Instantiate makes live copies. Children made with NewPrefab can be parented to it.</summary>
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, typeof(Transform), true);
        }

        internal static void QueueDestroy(Object target, float t)
        {
            s_destroyQueue.Add(new PendingDestroy { Target = target, Due = Time.s_time + t });
        }

        private static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100 && s_destroyQueue.Count > 0; guard++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_destroyQueue.Count; i++)
                {
                    if (s_destroyQueue[i].Due > Time.s_time + Time.Epsilon) continue;
                    due.Add(s_destroyQueue[i].Target);
                    s_destroyQueue.RemoveAt(i--);
                }
                if (due.Count == 0) return;
                foreach (var o in due) DestroyNow(o);
            }
        }

        private static void DestroyNow(Object target)
        {
            if (target._destroyed) return;
            var go = target as GameObject;
            if (!ReferenceEquals(go, null))
            {
                DestroyObject(go);
                return;
            }
            var c = target as Component;
            if (!ReferenceEquals(c, null))
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                if (c._live)
                {
                    c._live = false;
                    c.EngineDisable();
                }
                c.EngineDeactivated();
                if (c._awoken) c.EngineDestroy();
                c._gameObject._components.Remove(c);
                c._destroyed = true;
                return;
            }
            target._destroyed = true;
        }

        // OnDisable for the live components, then OnDestroy for those that woke, then the whole subtree is gone.
        private static void DestroyObject(GameObject go)
        {
            var subtree = new List<GameObject>();
            Collect(go, subtree);
            if (go.activeInHierarchy) GameObject.Deactivate(go);
            else foreach (var o in subtree) foreach (var c in o._components.ToArray()) c.EngineDeactivated();
            // As in Unity, an object is no longer active while its OnDestroy runs: Find and FindGameObjectsWithTag miss it.
            foreach (var o in subtree) if (o._inScene) { o._inScene = false; s_objects.Remove(o); }
            foreach (var o in subtree)
                foreach (var c in o._components.ToArray())
                    if (c._awoken && !c._destroyed)
                    {
                        c._awoken = false;
                        c.EngineDestroy();
                    }
            var parent = go.transform._parent;
            if (parent != null) parent._children.Remove(go.transform);
            foreach (var o in subtree)
            {
                if (o._inScene)
                {
                    o._inScene = false;
                    s_objects.Remove(o);
                }
                o._destroyed = true;
                foreach (var c in o._components) c._destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform._children) Collect(child._gameObject, list);
        }

        // ---- scenes ----------------------------------------------------------

        /// <summary>Registers how to build the named scene (replacing an earlier builder). Its build index is its
        /// registration order. A scene never registered loads empty.</summary>
        public static void RegisterScene(string name, Action build)
        {
            for (int i = 0; i < s_scenes.Count; i++)
                if (s_scenes[i].Key == name)
                {
                    s_scenes[i] = new KeyValuePair<string, Action>(name, build);
                    return;
                }
            s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < s_scenes.Count; i++)
                if (s_scenes[i].Key == name) return i;
            return -1;
        }

        /// <summary>Makes the named scene the active one and builds it now, as a player opens its first scene
        /// (no objects destroyed, no OnLevelWasLoaded).</summary>
        public static void LoadFirstScene(string name)
        {
            SetActiveAndBuild(name);
        }

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            s_loadPending = true;
            s_pendingScene = name;
            s_pendingOperation = operation;
        }

        private static void ProcessSceneLoad()
        {
            if (!s_loadPending) return;
            var op = s_pendingOperation;
            if (op != null)
            {
                if (op.progress < 0.9f) op.progress = 0.9f;
                if (!op.allowSceneActivation) return;
            }
            var name = s_pendingScene;
            s_loadPending = false;
            s_pendingScene = null;
            s_pendingOperation = null;

            foreach (var go in s_objects.ToArray())
                if (!go._destroyed && go.transform._parent == null && !go._dontDestroyOnLoad) DestroyObject(go);

            SetActiveAndBuild(name);

            foreach (var c in AllComponents())
                if (!c._destroyed && c._gameObject.activeInHierarchy) c.EngineLevelLoaded(ActiveSceneIndex);

            if (op != null)
            {
                op.progress = 1f;
                op.isDone = true;
            }
        }

        private static void SetActiveAndBuild(string name)
        {
            ActiveSceneName = name ?? "";
            ActiveSceneIndex = SceneIndex(ActiveSceneName);
            if (ActiveSceneIndex < 0) return;
            var build = s_scenes[ActiveSceneIndex].Value;
            if (build == null) return;
            try { build(); }
            catch (Exception e) { ReportException(e, null); }
            foreach (var c in AllComponents())
                if (!c._destroyed && c._gameObject.activeInHierarchy && !c._gameObject.transform.root.gameObject._dontDestroyOnLoad) c.EngineSceneBuilt();
        }

        // ---- resources -------------------------------------------------------

        /// <summary>What Resources.Load(path) returns. A GameObject registered here is taken out of the scene (a prefab).</summary>
        public static void RegisterResource(string path, Object asset)
        {
            var go = asset as GameObject;
            if (!ReferenceEquals(go, null)) RemoveFromScene(go);
            s_resources[path] = asset;
        }

        internal static Object FindResource(string path)
        {
            Object o;
            return s_resources.TryGetValue(path, out o) ? o : null;
        }

        internal static void AddResource(string path, Object o)
        {
            s_resources[path] = o;
        }

        /// <summary>An AudioClip of that length in seconds, as a scene or a test would supply it.</summary>
        public static AudioClip NewAudioClip(string name, float length)
        {
            return new AudioClip(name, length);
        }

        // ---- input -----------------------------------------------------------

        /// <summary>Holds or releases a key. Input sees the change from the next frame: GetKeyDown/Up for that one frame.</summary>
        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }

        /// <summary>Mouse button 0, 1, 2 (the same as KeyCode.Mouse0, Mouse1, Mouse2).</summary>
        public static void SetMouseButton(int button, bool down) { Input.SetKey(KeyCode.Mouse0 + button, down); }

        /// <summary>A virtual button of the input manager ("A", "B", "Submit"...).</summary>
        public static void SetButton(string name, bool down) { Input.SetButton(name, down); }

        public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }

        /// <summary>Input.mousePosition, in pixels from the bottom left.</summary>
        public static Vector3 MousePosition
        {
            get { return Input.s_mousePosition; }
            set { Input.s_mousePosition = value; }
        }

        /// <summary>What Input.GetJoystickNames() returns (default none).</summary>
        public static string[] JoystickNames
        {
            get { return Input.s_joystickNames; }
            set { Input.s_joystickNames = value ?? new string[0]; }
        }

        // ---- calls, exceptions, log ----------------------------------------

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e, target as Object);
                return null;
            }
        }

        internal static void ReportException(Exception e, Object context)
        {
            Exceptions.Add(e);
            string where = ReferenceEquals(context, null) ? "" : " (in " + context.GetType().Name + " on '" + context.name + "')";
            WriteLog("Exception", e.GetType().FullName + ": " + e.Message + where);
            if (EchoLog) Console.Out.WriteLine(e.StackTrace);
            if (RethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }

        internal static void WriteLog(string level, string message)
        {
            var line = "[" + level + "] " + message;
            Log.Add(line);
            if (EchoLog) Console.Out.WriteLine(line);
        }
    }
}
