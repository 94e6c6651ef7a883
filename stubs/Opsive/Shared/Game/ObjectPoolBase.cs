// Stand-in for Opsive's ObjectPoolBase/ObjectPool: pooling goes straight through Unity's Instantiate and Destroy.
using UnityEngine;

namespace Opsive.Shared.Game
{
    public class ObjectPoolBase : MonoBehaviour
    {
        public static GameObject Instantiate(GameObject original) => Object.Instantiate(original);
        public static GameObject Instantiate(GameObject original, Transform parent) => Object.Instantiate(original, parent);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Object.Instantiate(original, position, rotation);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) => Object.Instantiate(original, position, rotation, parent);
        public static void Destroy(GameObject instance) => Object.Destroy(instance);
        public static bool IsPooledObject(GameObject instance) => false;
    }

    public class ObjectPool : ObjectPoolBase { }
}
