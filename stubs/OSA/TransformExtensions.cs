// Stand-in for frame8's Transform extensions used by OSA holders: GetComponentAtPath finds a component on the child at a path.
using UnityEngine;

namespace frame8.Logic.Misc.Other.Extensions
{
    public static class TransformExtensions
    {
        public static T GetComponentAtPath<T>(this Transform root, string path, out T foundComponent) where T : Component
        {
            var child = root == null ? null : string.IsNullOrEmpty(path) ? root : root.Find(path);
            foundComponent = child != null ? child.GetComponent<T>() : null;
            return foundComponent;
        }

        public static T GetComponentAtPath<T>(this Transform root, string path) where T : Component => GetComponentAtPath(root, path, out T c);
    }
}
