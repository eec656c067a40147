// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by the builder that the
// host registered for their name; loading is single or additive, and asynchronous loads finish on
// the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal Scene(int handle) { this.handle = handle; }

        public int handle { get; }

        public string name => SceneManager.NameOf(handle);

        /// <summary>
        /// Gives the scene name, unlike Unity, where path is the asset path of the scene file.
        /// </summary>
        public string path => name;

        public bool isLoaded => SceneManager.IsLoaded(handle);

        public GameObject[] GetRootGameObjects() => Player.Roots(this);

        public void GetRootGameObjects(List<GameObject> roots)
        {
            roots.Clear();
            roots.AddRange(GetRootGameObjects());
        }

        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        private static readonly List<string> s_buildOrder = new List<string>();
        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string> { { 1, "Untitled" }, { 2, "DontDestroyOnLoad" } };
        private static readonly List<int> s_loaded = new List<int> { 1 };
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static int s_nextHandle = 3;
        private static Scene s_active = new Scene(1);
        private static Scene? s_building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static Scene DontDestroyOnLoadScene => new Scene(2);

        internal static Scene SceneForNewObjects => s_building ?? s_active;

        internal static string NameOf(int handle) => s_names.TryGetValue(handle, out var n) ? n : string.Empty;

        internal static int BuildIndexOf(string name) => s_buildOrder.IndexOf(name);

        internal static bool IsLoaded(int handle) => s_loaded.Contains(handle) || handle == 2;

        /// <summary>Host side: registers the code that builds the scene of this name, in build-settings order.</summary>
        public static void Register(string name, Action build)
        {
            if (!s_buildOrder.Contains(name)) s_buildOrder.Add(name);
            s_builders[name] = build;
        }

        public static int sceneCount => s_loaded.Count;

        public static Scene GetActiveScene() => s_active;

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var previous = s_active;
            s_active = scene;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(s_loaded[index]);

        public static Scene GetSceneByName(string name) => new Scene(s_loaded.FirstOrDefault(h => NameOf(h) == name));

        /// <summary>
        /// Loads at once here; Unity finishes a LoadScene call on the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneName, mode);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(s_buildOrder[sceneBuildIndex], mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!s_builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            s_pending.Add((sceneName, mode, op));
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
            => LoadSceneAsync(s_buildOrder[sceneBuildIndex], mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unloads at once and returns a finished operation; in Unity the unload completes
            // later.
            Unload(scene);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void RunPendingLoads()
        {
            foreach (var pending in s_pending.ToList())
            {
                s_pending.Remove(pending);
                if (!pending.op.allowSceneActivation)
                {
                    s_pending.Add(pending);
                    pending.op.progress = 0.9f;
                    continue;
                }
                Load(pending.name, pending.mode);
                pending.op.Complete();
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (!s_builders.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var handle in s_loaded.ToList()) Unload(new Scene(handle));
            }
            var scene = new Scene(s_nextHandle++);
            s_names[scene.handle] = name;
            s_loaded.Add(scene.handle);
            if (mode == LoadSceneMode.Single || !s_active.isLoaded) s_active = scene;
            s_building = scene;
            Player.BeginLoading();
            try
            {
                build();
            }
            finally
            {
                s_building = null;
                Player.ActivateLoaded();
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        private static void Unload(Scene scene)
        {
            if (!s_loaded.Contains(scene.handle)) return;
            foreach (var root in scene.GetRootGameObjects()) Player.DestroyNow(root);
            s_loaded.Remove(scene.handle);
            sceneUnloaded?.Invoke(scene);
        }
    }
}
