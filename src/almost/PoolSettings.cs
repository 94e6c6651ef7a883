/*
 * Asset data for one NPC pool: prefabs to spawn, the group settings that supply spawn probability,
 * and per-NPC custom data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace almost {
    [CreateAssetMenu(menuName = "WeedShop3/PoolSettings")]
    public class PoolSettings : ScriptableObject {
        public GameObject[] npcs;
        public NPCGroup npcSettings;
        public int SpawnProbability { get { return npcSettings.spawnProbability; } }
        public bool generated;
        public List<NPCData> customData = new List<NPCData>();
    }
}
