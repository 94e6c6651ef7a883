/*
 * Helpers for running an action over a GameObject and its whole hierarchy, and for detecting
 * destroyed objects.
 */
using System;
using UnityEngine;

public static class UnityExtensions
{
    public static void RunOnChildrenRecursive(this GameObject go, Action<GameObject> action)
    {
        if (go == null)
        {
            return;
        }

        // GetComponentsInChildren includes the object itself and inactive children here.
        foreach (Transform rectTransform in go.GetComponentsInChildren<Transform>(true))
        {
            action(rectTransform.gameObject);
        }
    }

    public static bool IsDestroyed(this UnityEngine.Object obj)
    {
        // Unity's overloaded == also returns true for destroyed objects.
        return obj == null;
    }
}
