// Stand-in for Unity's GameObject.scene: the scene its root object belongs to (DontDestroyOnLoad objects are in Unity's "DontDestroyOnLoad" scene).
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        public SceneManagement.Scene scene => SceneManagement.SceneManager.SceneOf(this);
    }
}
