/*
 * Keeps persistent data for each NPC and maps Twitch viewers onto those NPCs. The npcs list is
 * loaded and saved through ASS under the key NPCDB on the OnLoaded and OnSave events. It grows
 * lazily: on a miss, GetNPCData creates an entry from the pool's custom data or from a generated
 * name and occupation. nameDic, rebuilt on load from npcNames, gives fixed names by id. The Twitch
 * methods link a user id to one NPC record, use twitchID -1 as the free marker, and give the
 * record a fresh name when the link is removed.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using TwitchLib.Client.Events;
using UnityEngine;

namespace almost
{
    public class NPCDB : Singleton<NPCDB>
    {
        public List<NPCName> npcNames = new List<NPCName>();
        public List<NPCDoubles> npcDoubles = new List<NPCDoubles>();
        public List<NPCData> npcs  = new List<NPCData>();
        /// <summary>
        /// Filled only by OnLoaded, so before the first load GetName returns null for every id.
        /// </summary>
        private Dictionary<string, NPCName> nameDic = new Dictionary<string, NPCName>();

        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent("OnSave", OnSave);
            EventHandler.RegisterEvent("OnLoaded", OnLoaded);
        }

        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent("OnLoaded", OnLoaded);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate npcID. The dictionary is cleared before each
        /// rebuild.
        /// </summary>
        public void OnLoaded()
        {
            npcs = ASS.Load<List<NPCData>>("", "NPCDB", npcs);
            nameDic.Clear();
            foreach (var name in npcNames)
            {
                nameDic.Add(name.npcID, name);
            }
        }

        public void OnSave()
        {
            npcs.TrimExcess();
            // The pool manager's presave step runs before the write, so any changes it makes to
            // the records are included in the save.
            Singleton<NPCPoolManager>.Instance.OnPresave();
            ASS.Save("", "NPCDB", npcs);
        }
       

        public NPCData GetNPCData(string id, PoolSettings settings)
        {
            // A linear search by id; the match is the stored record itself, so callers edit it
            // directly.
            NPCData npcData = npcs.FirstOrDefault(n => n.id == id);
            if (npcData == null)
            {
                npcData = GenerateNewData(id, settings);
            }

            npcData.group = settings.npcSettings; //在编辑器中更改了AI设置，需要刷新
            return npcData;
        }

        NPCData GenerateNewData(string id, PoolSettings settings)
        {
            // A custom entry is added to npcs as the same object, so later edits to the record
            // also show in that pool's customData.
            NPCData npcData = settings.customData.FirstOrDefault(n => n.id == id);
            if (npcData == null)    //如果不是定制的npc 随机一个
            {
                // Ids containing "Dude" pass true to GetName.
                npcData = new NPCData() { group = settings.npcSettings, id = id, npcName = Singleton<NameGenerator>.Instance.GetName(id.Contains("Dude")),occupation = Singleton<NameGenerator>.Instance.GetOccupation() };
            }
            npcs.Add(npcData);
            return npcData;
        }
        public string GetName(string id)
        {
            if (nameDic.ContainsKey(id))
            {
                return nameDic[id].Name;
            }

            return null;
        }
        
        /// <summary>
        /// Any earlier link for userID is cleared first, so a viewer holds at most one NPC, even
        /// when this call then returns false. Names are compared with spaces removed, so "Big Joe"
        /// matches "BigJoe". A fixed name resolves through its npcID; otherwise a record's Name is
        /// compared exactly.
        /// </summary>
        public bool AssignTwitchID(string npcName, int userID)
        {
            RemoveUser(userID);
            NPCName name = npcNames.FirstOrDefault(n => n.npcName.Replace(" ", "") == npcName.Replace(" ",""));
            NPCData data;
            if (name != null)
            {
                data = npcs.FirstOrDefault(n => n.id == name.npcID);   //two way seach for name
            }
            else
            {
                data = npcs.FirstOrDefault(n => n.Name == npcName);
            }
            if (data != null)
            {
                data.twitchID = userID;
                data.npcNickname = TwitchConnect.UserDictionnary.GetDisplayName(userID);
                return true;
            }
            return false;
        }

        public string AssignRandomTwitchID(int userID)
        {
            RemoveUser(userID);
            // Takes the first free record. When none is free, a random NPC's name is returned and
            // the user is not linked.
            NPCData data = npcs.FirstOrDefault(n => n.twitchID == -1);
            if (data != null)
            {
                data.twitchID = userID;
                data.npcNickname = TwitchConnect.UserDictionnary.GetDisplayName(userID);
            }
            else
            {
                data = npcs[UnityEngine.Random.Range(0, npcs.Count)];
            }

            return data.npcName;
        }

        public bool RenameSelf(string npcName, int userID)
        {
            NPCData data = npcs.FirstOrDefault(n => n.twitchID == userID);
            if (data != null)
            {
                data.npcName = npcName;
                data.npcNickname = TwitchConnect.UserDictionnary.GetDisplayName(userID);
                return true;
            }
            return false;
        }

        public bool RenameOthers(string npcName, string newName)
        {
            // Matches on npcName with spaces removed, while ClearRename matches on Name.
            NPCData data = npcs.FirstOrDefault(n => n.npcName.Replace(" ", "") == npcName.Replace(" ",""));
            if (data != null)
            {
                data.npcName = newName;
                return true;
            }
            return false;
        }

        public void RemoveUser(int userID)
        {
            // Frees the record: it gets a newly generated name, an empty nickname and twitchID -1,
            // so AssignRandomTwitchID can pick it again.
            NPCData dataToRemove = npcs.FirstOrDefault(n => n.twitchID == userID);
            if (dataToRemove != null)
            {
                dataToRemove.npcName = Singleton<NameGenerator>.Instance.GetName(dataToRemove.id.Contains("Dude"));
                dataToRemove.npcNickname = "";
                dataToRemove.twitchID = -1;
            }
        }

        public void ClearRename(string npcName)
        {
            NPCData dataToRemove = npcs.FirstOrDefault(n => n.Name.Replace(" ", "") == npcName.Replace(" ",""));
            if (dataToRemove != null)
            {
                dataToRemove.npcName = Singleton<NameGenerator>.Instance.GetName(dataToRemove.id.Contains("Dude"));
                dataToRemove.npcNickname = "";
                dataToRemove.twitchID = -1;
            }
        }

        public void ClearDoubles()
        {
            foreach (var npcDoubles in npcDoubles)
            {
                npcDoubles.CLearList();
            }
        }
        
        public void AssignToDoubles(GameObject npc)
        {
            // Each group keeps the object only if its name is in that group's ids, so one NPC can
            // join several groups.
            foreach (var npcDoubles in npcDoubles)
            {
                npcDoubles.AddNPC(npc);
            }
        }

    }
}
