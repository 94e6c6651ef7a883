// Stand-in for Opsive's GameObjectExtensions: the cached component lookups, answered by Unity's GetComponent family.
using UnityEngine;

namespace Opsive.Shared.Game
{
    public static class GameObjectExtensions
    {
        public static T GetCachedComponent<T>(this GameObject gameObject) => gameObject.GetComponent<T>();
        public static T[] GetCachedComponents<T>(this GameObject gameObject) => gameObject.GetComponents<T>();
        public static T GetCachedParentComponent<T>(this GameObject gameObject) => gameObject.GetComponentInParent<T>();
        public static T GetCachedComponent<T>(this Component component) => component.GetComponent<T>();
        public static T GetCachedParentComponent<T>(this Component component) => component.GetComponentInParent<T>();
    }
}
