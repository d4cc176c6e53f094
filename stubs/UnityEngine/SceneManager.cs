// Stand-in for the engine's scene loading (UnityEngine.SceneManagement). Scenes are not written:
// the host registers, for each scene name, what builds its root objects; loading a scene destroys
// the roots not kept by DontDestroyOnLoad and builds the new scene at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public int buildIndex { get { return SceneManager.BuildIndex(name); } }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public GameObject[] GetRootGameObjects() { return SceneManager.roots.Where(r => !r.dontDestroy).ToArray(); }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
        public override bool Equals(object o) { return o is Scene s && s.name == name; }
        public override int GetHashCode() { return name?.GetHashCode() ?? 0; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static Scene active;
        static string pending;
        static AsyncOperation pendingOp;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        public static int sceneCount { get { return active.name == null ? 0 : 1; } }
        public static int sceneCountInBuildSettings { get { return builders.Count; } }

        /// <summary>The host's scene list: what each scene holds that the code does not create.</summary>
        public static void Register(string name, Action build) { builders.Add(new KeyValuePair<string, Action>(name, build)); }
        internal static IEnumerable<string> Names() { return builders.Select(b => b.Key); }
        internal static int BuildIndex(string name) { return builders.FindIndex(b => b.Key == name); }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static IEnumerable<GameObject> AllRoots() { return roots.ToArray().Where(r => !r.destroyed); }

        public static Scene GetActiveScene() { return active; }
        public static Scene GetSceneByName(string name) { return active.name == name ? active : default(Scene); }
        /// <summary>
        /// The index is ignored here, and the single active scene is returned; Unity gives the
        /// loaded scene at that index.
        /// </summary>
        public static Scene GetSceneAt(int index) { return active; }
        public static bool SetActiveScene(Scene scene) { return scene == active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(builders[sceneBuildIndex].Key, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored in this stub: an Additive load still destroys the current non-kept
        /// roots and reports Single to sceneLoaded. Unity keeps the open scenes when loading
        /// additively.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (BuildIndex(sceneName) < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pending = sceneName;
            pendingOp = null;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(builders[sceneBuildIndex].Key, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            pendingOp = new AsyncOperation { progress = 0.9f };
            return pendingOp;
        }
        /// <summary>
        /// This unloads nothing and returns an operation that is already finished, while Unity
        /// unloads the named scene and its objects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) { var op = new AsyncOperation(); op.Finish(); return op; }

        /// <summary>Loads the pending scene, at the start of a frame (an async load waits for allowSceneActivation).</summary>
        internal static void LoadPending()
        {
            if (pending == null || (pendingOp != null && !pendingOp.allowSceneActivation)) return;
            string name = pending;
            AsyncOperation op = pendingOp;
            pending = null;
            pendingOp = null;
            Scene old = active;
            foreach (GameObject root in roots.ToArray()) if (!root.dontDestroy) Object.DestroyImmediate(root);
            if (old.name != null) sceneUnloaded?.Invoke(old);
            active = new Scene(name);
            Time.levelLoadTime = Time.timeAsDouble;
            EngineLoop.Guard(builders[BuildIndex(name)].Value);
            activeSceneChanged?.Invoke(old, active);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            if (op != null) EngineLoop.Guard(op.Finish);
        }
    }
}
