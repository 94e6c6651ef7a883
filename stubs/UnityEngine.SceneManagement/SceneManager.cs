// Stand-in for Unity's SceneManager. No scene files exist: loading records the scene by name, makes it the scene new GameObjects join
// (Engine.CurrentScene) and raises sceneLoaded; a Single load destroys the objects of the other scenes (not DontDestroyOnLoad).
// Async loads and unloads complete over a few frames, driven by a hidden DontDestroyOnLoad object, and honour allowSceneActivation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unlike Unity, a load takes no time beyond a fixed count of frames, and the scene list
    /// rebuilds itself from Engine.CurrentScene whenever the hidden driver object has been
    /// destroyed or Time.frameCount has gone back, which lets tests start over.
    /// </summary>
    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public int buildIndex = -1;
            public bool loaded;
            public bool loading;
        }

        sealed class Pending
        {
            public AsyncOperation op;
            public SceneData scene;
            public LoadSceneMode mode;
            public bool unload;
            public int frames;
        }

        /// <summary>
        /// Every async load or unload here finishes after exactly three driver updates, with
        /// progress at 0.3, 0.6 and 0.9; in Unity the time depends on the scene being read.
        /// </summary>
        const int FramesToLoad = 3;
        static readonly Dictionary<int, SceneData> all = new Dictionary<int, SceneData>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Pending> pending = new List<Pending>();
        static readonly SceneData dontDestroy = new SceneData { handle = -1, name = "DontDestroyOnLoad", loaded = true };
        static int nextHandle = 1;
        static SceneData active;
        static Driver driver;
        static bool driverMade;
        static int lastFrame, raising;

        /// <summary>Stand-in for the build settings: scene names by build index (empty unless the host or a test fills it).</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { Sync(); return loaded.Count; } }
        public static int loadedSceneCount { get { Sync(); return loaded.Count(s => s.loaded); } }
        public static int sceneCountInBuildSettings => BuildScenes.Count;

        internal static SceneData DataOf(int handle) => handle == -1 ? dontDestroy : all.TryGetValue(handle, out var d) ? d : null;

        static void Sync()
        {
            if (raising > 0) return;
            if ((driverMade && driver == null) || Time.frameCount < lastFrame)
            {
                loaded.Clear(); pending.Clear(); active = null;
                driverMade = false; driver = null;
            }
            lastFrame = Time.frameCount;
            if (active == null || !active.loaded || active.name != Engine.CurrentScene)
                active = loaded.FirstOrDefault(s => s.loaded && s.name == Engine.CurrentScene) ?? Add(Engine.CurrentScene, true);
        }

        static SceneData Add(string name, bool isLoaded)
        {
            var d = new SceneData { handle = nextHandle++, name = name, buildIndex = BuildScenes.IndexOf(name), loaded = isLoaded, loading = !isLoaded };
            all[d.handle] = d;
            loaded.Add(d);
            return d;
        }

        static void EnsureDriver()
        {
            if (driver != null) return;
            var go = new GameObject("SceneManager (stand-in)") { hideFlags = HideFlags.HideAndDontSave };
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<Driver>();
            driverMade = true;
        }

        internal static Scene SceneOf(GameObject go)
        {
            if (go == null) return default;
            var root = go.transform.root.gameObject;
            if (root.dontDestroyOnLoad) return new Scene(-1);
            Sync();
            var d = loaded.FirstOrDefault(s => s.loaded && s.name == root.sceneName);
            return d == null ? default : new Scene(d.handle);
        }

        public static Scene GetActiveScene() { Sync(); return new Scene(active.handle); }
        public static bool SetActiveScene(Scene scene)
        {
            Sync();
            var d = scene.Data;
            if (d == null || !d.loaded || d == dontDestroy) throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            if (d == active) return true;
            var old = active;
            active = d;
            Engine.CurrentScene = d.name;
            activeSceneChanged?.Invoke(new Scene(old.handle), new Scene(d.handle));
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            Sync();
            if (index < 0 || index >= loaded.Count) throw new ArgumentException("The scene index is out of range (sceneCount is " + loaded.Count + ")");
            return new Scene(loaded[index].handle);
        }
        public static Scene GetSceneByName(string name) { Sync(); var d = loaded.FirstOrDefault(s => s.name == name || "Assets/Scenes/" + s.name + ".unity" == name); return d == null ? default : new Scene(d.handle); }
        public static Scene GetSceneByPath(string scenePath) => GetSceneByName(scenePath);
        public static Scene GetSceneByBuildIndex(int buildIndex) { Sync(); var d = loaded.FirstOrDefault(s => s.buildIndex == buildIndex && buildIndex >= 0); return d == null ? default : new Scene(d.handle); }

        static string NameOf(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < BuildScenes.Count) return BuildScenes[sceneBuildIndex];
            Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); if (n != null) LoadScene(n, mode); }
        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters) { LoadScene(sceneName, parameters.loadSceneMode); return GetSceneByName(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (string.IsNullOrEmpty(sceneName)) { Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1"); return; }
            Sync();
            EnsureDriver();
            // The scene is active and sceneLoaded has run before this call returns, whereas Unity
            // finishes a LoadScene only in the next frame.
            Activate(Add(sceneName, false), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); return n == null ? null : LoadSceneAsync(n, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) => LoadSceneAsync(sceneName, parameters.loadSceneMode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (string.IsNullOrEmpty(sceneName)) { Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1"); return null; }
            Sync();
            EnsureDriver();
            var p = new Pending { op = new AsyncOperation(), scene = Add(sceneName, false), mode = mode };
            pending.Add(p);
            return p.op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) => UnloadSceneAsync(GetSceneByName(sceneName));
        /// <summary>
        /// The options are dropped here; in Unity UnloadAllEmbeddedSceneObjects also unloads the
        /// objects loaded from the scene's file.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadSceneAsync(scene);
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Sync();
            var d = scene.Data;
            if (d == null || !d.loaded || d == dontDestroy) { Debug.LogError("Scene to unload is invalid"); return null; }
            if (loaded.Count(s => s.loaded) <= 1) { Debug.LogError("Unloading the last loaded scene " + d.name + ", is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene."); return null; }
            EnsureDriver();
            var p = new Pending { op = new AsyncOperation(), scene = d, unload = true };
            pending.Add(p);
            return p.op;
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")] public static bool UnloadScene(string sceneName) => UnloadScene(GetSceneByName(sceneName));
        [Obsolete("Use SceneManager.UnloadSceneAsync.")] public static bool UnloadScene(int sceneBuildIndex) => UnloadScene(GetSceneByBuildIndex(sceneBuildIndex));
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(Scene scene)
        {
            Sync();
            var d = scene.Data;
            if (d == null || !d.loaded || d == dontDestroy || loaded.Count(s => s.loaded) <= 1) return false;
            Unload(d, true);
            return true;
        }

        public static Scene CreateScene(string sceneName) => CreateScene(sceneName, new CreateSceneParameters());
        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters)
        {
            Sync();
            if (loaded.Any(s => s.loaded && s.name == sceneName)) throw new ArgumentException("A scene named '" + sceneName + "' already exists.");
            var d = Add(sceneName, true);
            d.loading = false;
            return new Scene(d.handle);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            var d = scene.Data;
            if (go == null || d == null || !d.loaded || d == dontDestroy) throw new ArgumentException("Scene or GameObject is invalid.");
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            go.dontDestroyOnLoad = false;
            go.sceneName = d.name;
        }

        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            foreach (var g in sourceScene.GetRootGameObjects()) MoveGameObjectToScene(g, destinationScene);
            Unload(sourceScene.Data, false);
        }

        // ---- loading and unloading ----
        static void Activate(SceneData d, LoadSceneMode mode)
        {
            d.loading = false;
            d.loaded = true;
            var old = active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.Where(s => s != d && s.loaded).ToList())
                {
                    foreach (var root in new Scene(s.handle).Roots().ToList()) Object.Destroy(root);
                    Forget(s);
                    sceneUnloaded?.Invoke(new Scene(s.handle));
                }
                active = d;
                Engine.CurrentScene = d.name;
                if (old != d) activeSceneChanged?.Invoke(new Scene(old?.handle ?? 0), new Scene(d.handle));
            }
            var current = Engine.CurrentScene;
            Engine.CurrentScene = d.name;
            raising++;
            try { sceneLoaded?.Invoke(new Scene(d.handle), mode); }
            finally { raising--; Engine.CurrentScene = active != null && active.loaded ? active.name : current; }
        }

        static void Forget(SceneData s)
        {
            s.loaded = false;
            s.loading = false;
            loaded.Remove(s);
        }

        static void Unload(SceneData d, bool destroyObjects)
        {
            if (destroyObjects) foreach (var root in new Scene(d.handle).Roots().ToList()) Object.DestroyImmediate(root);
            var scene = new Scene(d.handle);
            Forget(d);
            sceneUnloaded?.Invoke(scene);
            if (active == d)
            {
                active = loaded.FirstOrDefault(s => s.loaded);
                if (active != null)
                {
                    Engine.CurrentScene = active.name;
                    activeSceneChanged?.Invoke(scene, new Scene(active.handle));
                }
            }
        }

        static void Tick()
        {
            bool blocked = false;
            foreach (var p in pending.ToList())
            {
                if (p.frames < FramesToLoad) { p.frames++; p.op.progress = 0.9f * p.frames / FramesToLoad; }
                bool ready = p.frames >= FramesToLoad && !blocked;
                if (!p.unload && ready && p.op.allowSceneActivation)
                {
                    pending.Remove(p);
                    if (loaded.Contains(p.scene)) Activate(p.scene, p.mode);
                    p.op.Complete();
                }
                else if (p.unload && ready)
                {
                    pending.Remove(p);
                    if (p.scene.loaded) Unload(p.scene, true);
                    p.op.Complete();
                }
                else blocked = true;
            }
        }

        sealed class Driver : MonoBehaviour
        {
            void Update()
            {
                if (driver != this) return;
                Tick();
            }
        }
    }
}
