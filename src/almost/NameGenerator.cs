/*
 * Serializable data for fixed NPC names by id and for groups of NPC doubles. A doubles group
 * gathers spawned objects whose names are in its ids, and allows spawning only while none of them
 * is active in the hierarchy.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Sirenix.Utilities;

namespace almost
{
    [System.Serializable]
    public class NPCName
    {
        public string npcID;
        public string npcName;

        public string Name => npcName;
    }
    
    [System.Serializable]
    public class NPCDoubles
    {
        public string name;
        public List<string> ids = new List<string>();
        public List<GameObject> npcs = new List<GameObject>();
        
        public void CLearList()
        {
            npcs.Clear();
        }

        public void AddNPC(GameObject npc)
        {
            if (ids.Contains(npc.name))
            {
                npcs.Add(npc);
                // Every matched object must carry an NPCCustomer component.
                npc.GetComponent<NPCCustomer>().AssignDouble(this);
            }
        }

        public bool CanSpawn()
        {
            for (int i = 0; i < npcs.Count; i++)
            {
                if (npcs[i].activeInHierarchy) return false;
            }

            return true;
        }
    }
}
