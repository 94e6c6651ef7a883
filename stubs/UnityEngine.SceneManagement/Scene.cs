// Stand-in for Unity's Scene handle and the scene enums: a scene is a name recorded by SceneManager; its objects are the GameObjects that joined it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scene properties are read through SceneManager by handle; isDirty is always false and path
    /// is built from the name under Assets/Scenes, where Unity gives the real asset path.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }
    public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode { get; set; }
        public LocalPhysicsMode localPhysicsMode { get; set; }
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
        public LoadSceneParameters(LoadSceneMode mode, LocalPhysicsMode physicsMode) { loadSceneMode = mode; localPhysicsMode = physicsMode; }
    }

    public struct CreateSceneParameters
    {
        public LocalPhysicsMode localPhysicsMode { get; set; }
        public CreateSceneParameters(LocalPhysicsMode physicsMode) { localPhysicsMode = physicsMode; }
    }

    public struct Scene
    {
        internal int handle;
        internal Scene(int handle) { this.handle = handle; }
        internal SceneManager.SceneData Data => SceneManager.DataOf(handle);

        public string name => Data?.name;
        public string path => Data == null ? null : "Assets/Scenes/" + Data.name + ".unity";
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data?.loaded ?? false;
        public bool isDirty => false;
        /// <summary>
        /// The setter ignores its value here; Unity marks the scene as a subscene.
        /// </summary>
        public bool isSubScene { get => false; set { } }
        public int rootCount => Roots().Count();
        public bool IsValid() => Data != null && (Data.loaded || Data.loading);

        internal IEnumerable<GameObject> Roots()
        {
            var data = Data;
            int h = handle;
            if (data == null || !data.loaded) return Enumerable.Empty<GameObject>();
            return Engine.AllObjects().Where(g => g.transform.parent == null && SceneManager.SceneOf(g).handle == h);
        }
        public GameObject[] GetRootGameObjects() => Roots().ToArray();
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(Roots()); }

        public override int GetHashCode() => handle;
        public override bool Equals(object other) => other is Scene s && s.handle == handle;
        public static bool operator ==(Scene lhs, Scene rhs) => lhs.handle == rhs.handle;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs.handle != rhs.handle;
        public override string ToString() => name ?? "(invalid scene)";
    }
}
