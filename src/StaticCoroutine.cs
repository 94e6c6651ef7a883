using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for static code and plain classes on one hidden MonoBehaviour that survives
/// scene loads.
/// </summary>
public static class StaticCoroutine
{
    class Runner : MonoBehaviour { }

    static Runner runner;

    public static Coroutine Start(IEnumerator routine)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("StaticCoroutine");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        return runner.StartCoroutine(routine);
    }
}
