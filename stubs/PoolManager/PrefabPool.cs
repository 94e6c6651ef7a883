// Stand-in for PoolManager's PrefabPool: the spawned and despawned copies of one prefab inside a SpawnPool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public GameObject prefabGO;
        public int preloadAmount = 1;
        public SpawnPool spawnPool { get; internal set; }
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool() { }
        public PrefabPool(Transform prefab) { this.prefab = prefab; prefabGO = prefab != null ? prefab.gameObject : null; }

        public int totalCount { get { Prune(); return spawned.Count + despawned.Count; } }

        internal void Prune()
        {
            spawned.RemoveAll(t => t == null);
            despawned.RemoveAll(t => t == null);
        }
    }
}
