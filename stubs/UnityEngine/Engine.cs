// Stand-in for the Unity engine: the player's own part (frame loop, scene objects, scene loading), the host's handle
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameTime = 1f / 30f;

        // Builds the named scene's objects; Application.LoadLevel calls it after destroying what isn't kept.
        public static Action<string> SceneBuilder;

        static string s_saveFolder;

        // Where PlayerPrefs and Application.persistentDataPath keep their files (GAME_SAVE_DIR, default ~/.robotgame-save).
        public static string SaveFolder
        {
            get
            {
                if (s_saveFolder == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                    if (string.IsNullOrEmpty(dir))
                        dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".robotgame-save");
                    Directory.CreateDirectory(dir);
                    s_saveFolder = dir;
                }
                return s_saveFolder;
            }
        }

        // Set by Application.Quit; the host stops then.
        public static bool QuitRequested { get; internal set; }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static bool s_inFrame, s_loading;
        static string s_pendingLevel;
        static readonly List<AsyncOperation> s_pendingLoads = new List<AsyncOperation>();
        static readonly Dictionary<string, int> s_levelIndex = new Dictionary<string, int>();
        static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();

        // The live root objects of the scene, in creation order.
        public static List<GameObject> Roots
        {
            get { return s_objects.FindAll(go => go.transform.m_parent == null); }
        }

        internal static void Register(GameObject go) { s_objects.Add(go); }
        // The live objects themselves, not a copy: the callers only read them.
        internal static List<GameObject> LiveObjects() { return s_objects; }

        internal static void MakeAsset(GameObject go)
        {
            go.m_isAsset = true;
            s_objects.Remove(go);
        }

        // One frame of the player loop: Start, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, Destroy, scene load.
        public static void Frame()
        {
            s_inFrame = true;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (Component c in ActiveComponents())
                if (Runs(c) && !c.m_started)
                {
                    c.m_started = true;
                    Send(c, "Start", false, null);
                }
            foreach (Component c in ActiveComponents())
                if (Runs(c) && c.m_started) Send(c, "Update", false, null);
            RunInvokes();
            RunCoroutines(false);
            foreach (Component c in ActiveComponents())
                if (Runs(c) && c.m_started) Send(c, "LateUpdate", false, null);
            GUI.BeginPass();
            foreach (Component c in ActiveComponents())
                if (Runs(c) && c.m_started) Send(c, "OnGUI", false, null);
            RunCoroutines(true);
            RunDestroys();
            s_inFrame = false;
            if (s_pendingLevel != null) LoadPendingLevel();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        internal static void SendToAll(string message, bool hasArg, object arg)
        {
            foreach (Component c in ActiveComponents())
                if (Object.Alive(c)) Send(c, message, hasArg, arg);
        }

        // GetKeyDown(key) answers true during the next frame.
        public static void PressKey(KeyCode key) { Input.s_keysNext.Add(key); }

        // Input.touches answers these fingers during the next frame not yet given some.
        public static void TouchScreen(params Touch[] fingers) { Input.s_touchesNext.Enqueue(fingers); }

        // The immediate-mode GUI button of that label is pressed during the next frame; the labels drawn in the last.
        public static void PressButton(string label) { GUI.s_pressNext = label; }
        public static List<string> GuiButtons { get { return GUI.s_drawn; } }

        // GetMouseButtonDown(0) answers true during the next frame: a touch of the screen.
        public static void PressMouseButton() { Input.s_mouseDownNext = true; }

        static List<Component> ActiveComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in s_objects.ToArray())
                if (go.activeInHierarchy) list.AddRange(go.m_components);
            return list;
        }

        static bool Runs(Component c)
        {
            Behaviour b = c as Behaviour;
            return Object.Alive(c) && c.m_awoken && c.m_gameObject.activeInHierarchy && (b == null || b.m_enabled);
        }

        internal static void Awaken(Component c)
        {
            if (c.m_awoken) return;
            c.m_awoken = true;
            Send(c, "Awake", false, null);
        }

        internal static void Enable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || !b.m_enabled || c.m_onEnabled || !Object.Alive(c)) return;
            c.m_onEnabled = true;
            Send(c, "OnEnable", false, null);
        }

        internal static void Disable(Component c)
        {
            if (!c.m_onEnabled) return;
            c.m_onEnabled = false;
            Send(c, "OnDisable", false, null);
        }

        // Called after activeSelf or the parent changed: Awake/OnEnable or OnDisable down the tree.
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.m_isAsset || s_building > 0 || go.activeInHierarchy == was) return;
            if (was) Deactivate(go); else Activate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!Object.Alive(c) || c.m_gameObject != go) continue;
                Awaken(c);
                if (go.activeInHierarchy) Enable(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (go.activeInHierarchy && child.m_gameObject.m_activeSelf) Activate(child.m_gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                Disable(c);
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) StopCoroutines(mb, co => true);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf) Deactivate(child.m_gameObject);
        }

        internal static bool CanCreate(Type type)
        {
            return !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters && type != typeof(Transform)
                && type != typeof(GameObject) && typeof(Object).IsAssignableFrom(type)
                && (typeof(Component).IsAssignableFrom(type) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
        }

        static readonly HashSet<Type> s_adding = new HashSet<Type>();

        // The [RequireComponent] types first; Awake and OnEnable at once on an active object. A component that the
        // placeholder rule gives (fill) gets its serialized fields filled; one that code adds keeps them as they are.
        internal static Component AddComponent(GameObject go, Type type, bool lifecycle, bool fill = false)
        {
            s_adding.Add(type);
            try
            {
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (Type required in new Type[] { rc.m_Type0, rc.m_Type1 })
                        if (required != null && !s_adding.Contains(required) && !go.m_components.Exists(x => required.IsInstanceOfType(x)))
                            AddComponent(go, required, true);
            }
            finally { s_adding.Remove(type); }
            Component c = (Component)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
            c.m_gameObject = go;
            go.m_components.Add(c);
            if (fill) FillSerializedFields(c);
            if (lifecycle && !go.m_isAsset && s_building == 0 && go.activeInHierarchy)
            {
                Awaken(c);
                if (go.activeInHierarchy) Enable(c);
            }
            else if (fill && lifecycle && !go.m_isAsset && s_building == 0)
                Awaken(c); // stands for a component of the loaded scene, which woke while its screen was still shown
            return c;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.Alive(obj)) s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = s_destroyQueue.FindAll(e => e.Value <= Time.time);
            s_destroyQueue = s_destroyQueue.FindAll(e => e.Value > Time.time);
            foreach (KeyValuePair<Object, float> e in due) DestroyNow(e.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                Transform parent = go.transform.m_parent;
                DestroyTree(go);
                if (parent != null) parent.m_children.Remove(go.transform);
            }
            else if (comp is Transform)
                Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
            else if (comp != null)
            {
                Disable(comp);
                if (comp.m_awoken) Send(comp, "OnDestroy", false, null);
                comp.m_gameObject.m_components.Remove(comp);
                comp.m_destroyed = true;
            }
            else
                obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            Component[] comps = go.m_components.ToArray();
            foreach (Component c in comps) Disable(c);
            foreach (Component c in comps)
                if (c.m_awoken) Send(c, "OnDestroy", false, null);
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.m_gameObject);
            foreach (Component c in comps) c.m_destroyed = true;
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        // Application.LoadLevel: takes effect at the end of the current frame (at once outside a frame).
        internal static AsyncOperation LoadLevel(string name)
        {
            AsyncOperation op = new AsyncOperation();
            s_pendingLevel = name;
            s_pendingLoads.Add(op);
            if (!s_inFrame && !s_loading) LoadPendingLevel();
            return op;
        }

        static void LoadPendingLevel()
        {
            s_loading = true;
            string name = s_pendingLevel;
            s_pendingLevel = null;
            List<AsyncOperation> ops = new List<AsyncOperation>(s_pendingLoads);
            s_pendingLoads.Clear();
            foreach (GameObject root in Roots)
                if (!root.m_keepOnLoad) DestroyNow(root);
            Resources.UnloadAll();
            if (!s_levelIndex.ContainsKey(name)) s_levelIndex[name] = s_levelIndex.Count;
            Application.s_loadedLevelName = name;
            if (SceneBuilder != null) SceneBuilder(name);
            SendToAll("OnLevelWasLoaded", true, s_levelIndex[name]);
            RunDestroys(); // what the scene's Awake destroyed (a kept singleton's double) is gone before its first frame
            foreach (AsyncOperation op in ops) op.m_isDone = true;
            s_loading = false;
        }
    }
}
