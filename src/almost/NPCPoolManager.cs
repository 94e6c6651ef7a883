/*
 * Singleton that picks the NPCPool to spawn from. Awake collects hood pools under hoodParent and
 * general pools under npcPoolParent, and ExistingNPCCount sums only the NPC counts of the general
 * pools. GetPool returns the hood pool whose poolSettings is the same reference as the one asked
 * for, or else a weighted random general pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace almost
{
    public class NPCPoolManager : Singleton<NPCPoolManager>
    {
        private List<NPCPool> hoods = new List<NPCPool>();

        private List<NPCPool> npcPools = new List<NPCPool>();
        public GameObject npcPoolParent;
        public GameObject hoodParent;

        public int ExistingNPCCount { get; set; }

        public int SpawnedNPCCount { get { return Singleton<NPCSpawner>.Instance.SpawnedNPCCount; } }

        /// <summary>
        /// Fully qualified because both System and UnityEngine are imported and both define Random.
        /// </summary>
        private static System.Random rand = new System.Random();

        protected override void Awake()
        {
            base.Awake();
            hoods = hoodParent.GetComponentsInChildren<NPCPool>().ToList();
            npcPools = npcPoolParent.GetComponentsInChildren<NPCPool>().ToList();
            foreach (NPCPool npcPool in npcPools)
            {
                ExistingNPCCount += npcPool.poolSettings.npcs.Length;
            }
        }

        public NPCPool GetPool(PoolSettings poolSettings)
        {
            NPCPool npcPool = hoods.FirstOrDefault(h => h.poolSettings == poolSettings);
            if (npcPool == null)
            {
                npcPool = GetAvailableNPCPool();
            }
            return npcPool;
        }

        private NPCPool GetAvailableNPCPool()
        {
            return GetRandomGroup(npcPools);
        }

        /// <summary>
        /// Scratch list reused by each GetRandomGroup call.
        /// </summary>
        private List<NPCPool> availablePools = new List<NPCPool>();
        public NPCPool GetRandomGroup(List<NPCPool> npcPools)
        {
            // The availability filter uses the sum over all pools, while the roll uses only the
            // pools that pass it.
            double probabilitySum = npcPools.Sum(p => p.Probability);

            availablePools.Clear();

            for (int i = 0; i < npcPools.Count; i++)
            {
                NPCPool pool = npcPools[i];
                if (pool.IsAvailable(probabilitySum))
                {
                    availablePools.Add(pool);
                }
            }

            probabilitySum = availablePools.Sum(p => p.Probability);

            // Example: available weights 10 and 30 give a roll in [0, 40). A roll up to 10 picks
            // the first pool and anything above picks the second. With no available pool the loop
            // is skipped and null is returned.
            double randomValue = rand.NextDouble() * probabilitySum;
            double currentSum = 0;

            for (int i = 0; i < availablePools.Count; i++)
            {
                NPCPool pool = availablePools[i];

                if (randomValue <= (currentSum += pool.Probability))
                {
                    return pool;
                }
            }

            return null;
        }

        public void OnPresave()
        {
            foreach(NPCPool pool in hoods)
            {
                pool.OnPreSave();
            }

            foreach (NPCPool pool in npcPools)
            {
                pool.OnPreSave();
            }
        }
    }
}
