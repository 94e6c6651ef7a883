/*
 * Caches Resources.Load results by path, so a repeated load skips the lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public static class VResources
{
    static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();

    public static T Load<T>(string path) where T : Object
    {
        if (!resourceCache.ContainsKey(path))
            resourceCache[path] = Resources.Load<T>(path) as Object;

        return (T)resourceCache[path];
    }

}
