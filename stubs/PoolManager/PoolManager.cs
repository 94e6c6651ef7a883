// Stand-in for PoolManager's PoolManager and its Pools table: every SpawnPool is found here by its poolName.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get => TryGetValue(key, out var pool) ? pool : throw new KeyNotFoundException("No SpawnPool named '" + key + "'");
        }

        public int Count => pools.Count;
        public ICollection<string> Keys => pools.Keys;
        public bool ContainsKey(string poolName) => TryGetValue(poolName, out _);

        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            if (pools.TryGetValue(poolName, out spawnPool) && spawnPool != null) return true;
            pools.Remove(poolName);
            spawnPool = null;
            return false;
        }

        /// <summary>
        /// A pool with a name already in use replaces the first here; PoolManager logs an error
        /// instead.
        /// </summary>
        public void Add(SpawnPool spawnPool) => pools[spawnPool.poolName] = spawnPool;

        public bool Remove(SpawnPool spawnPool)
        {
            if (spawnPool.poolName == null || !pools.TryGetValue(spawnPool.poolName, out var found) || !ReferenceEquals(found, spawnPool)) return false;
            return pools.Remove(spawnPool.poolName);
        }
    }
}
