// Stand-in for PoolManager's SpawnPool: Spawn reuses a despawned copy or instantiates one, activates it and sends OnSpawned; Despawn sends OnDespawned and deactivates.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        string nameValue;
        public List<PrefabPool> initialPrefabPools = new List<PrefabPool>();
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        public string poolName
        {
            get => nameValue;
            set { PoolManager.Pools.Remove(this); nameValue = value; if (!string.IsNullOrEmpty(value)) PoolManager.Pools.Add(this); }
        }

        public Transform group => transform;

        void Awake()
        {
            // An unnamed pool takes its object's name as is; PoolManager also strips "Pool" and
            // "(Clone)" from it.
            poolName = string.IsNullOrEmpty(nameValue) ? gameObject.name : nameValue;
            foreach (var options in initialPrefabPools.ToArray()) CreatePrefabPool(options);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPool.prefab == null && prefabPool.prefabGO != null) prefabPool.prefab = prefabPool.prefabGO.transform;
            if (prefabPool.prefab == null || GetPrefabPool(prefabPool.prefab) != null) return;
            prefabPool.prefabGO = prefabPool.prefab.gameObject;
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            prefabs[prefabPool.prefab.name] = prefabPool.prefab;
            while (prefabPool.totalCount < prefabPool.preloadAmount)
            {
                var inst = NewInstance(prefabPool);
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        public PrefabPool GetPrefabPool(Transform prefab) => prefabPools.FirstOrDefault(p => p.prefab == prefab);
        public PrefabPool GetPrefabPool(GameObject prefab) => prefab == null ? null : GetPrefabPool(prefab.transform);

        Transform NewInstance(PrefabPool prefabPool)
        {
            var inst = Instantiate(prefabPool.prefab, group);
            inst.name = prefabPool.prefab.name + (prefabPool.totalCount + 1).ToString("000");
            return inst;
        }

        public Transform Spawn(Transform prefab) => Spawn(prefab, prefab.position, prefab.rotation, null);
        public Transform Spawn(Transform prefab, Transform parent) => Spawn(prefab, prefab.position, prefab.rotation, parent);
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => Spawn(prefab, pos, rot, null);

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (prefab == null) { Debug.LogError("SpawnPool " + poolName + ": Spawn of a null prefab"); return null; }
            var prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null) { prefabPool = new PrefabPool(prefab) { preloadAmount = 0 }; CreatePrefabPool(prefabPool); }
            prefabPool.Prune();
            Transform inst;
            if (prefabPool.despawned.Count > 0) { inst = prefabPool.despawned[0]; prefabPool.despawned.RemoveAt(0); }
            else inst = NewInstance(prefabPool);
            prefabPool.spawned.Add(inst);
            inst.SetParent(parent != null ? parent : group, true);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform);
        public Transform Spawn(GameObject prefab, Transform parent) => Spawn(prefab.transform, parent);
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) => Spawn(prefab.transform, pos, rot);
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent) => Spawn(prefab.transform, pos, rot, parent);

        public Transform Spawn(string prefabName) => Spawn(Named(prefabName));
        public Transform Spawn(string prefabName, Transform parent) => Spawn(Named(prefabName), parent);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(Named(prefabName), pos, rot);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent) => Spawn(Named(prefabName), pos, rot, parent);

        Transform Named(string prefabName)
        {
            if (prefabs.TryGetValue(prefabName, out var prefab) && prefab != null) return prefab;
            Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'");
            return null;
        }

        PrefabPool PoolOf(Transform instance) => prefabPools.FirstOrDefault(p => p.spawned.Contains(instance));

        public bool IsSpawned(Transform instance) => instance != null && PoolOf(instance) != null;

        public void Despawn(Transform instance) => Despawn(instance, null);

        public void Despawn(Transform instance, Transform parent)
        {
            var prefabPool = instance == null ? null : PoolOf(instance);
            if (prefabPool == null) { Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned here"); return; }
            prefabPool.spawned.Remove(instance);
            prefabPool.despawned.Add(instance);
            instance.gameObject.BroadcastMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : group, false);
        }

        public void Despawn(Transform instance, float seconds) => Despawn(instance, seconds, null);

        public void Despawn(Transform instance, float seconds, Transform parent)
        {
            if (seconds <= 0f) Despawn(instance, parent);
            else StartCoroutine(DespawnLater(instance, seconds, parent));
        }

        IEnumerator DespawnLater(Transform instance, float seconds, Transform parent)
        {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(instance)) Despawn(instance, parent);
        }
    }
}
