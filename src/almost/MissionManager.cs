/*
 * A singleton that collects every MissionList announcing itself and queries missions across all of
 * them. Awake subscribes to RegisterMissions and OnLevelUp, and OnDestroy removes both handlers. A
 * level-up is passed on to each collected list, which activates missions according to
 * ShouldActivate.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class MissionManager : Singleton<MissionManager>
    {
        public List<MissionList> list = new List<MissionList>();

        private void Awake()
        {
            EventHandler.RegisterEvent<MissionList>("RegisterMissions", AddToMissionList);
            EventHandler.RegisterEvent<int>("OnLevelUp", OnLevelUp);
        }

        void AddToMissionList(MissionList obj)
        {
            // Duplicates are ignored, so a list that announces itself twice appears only once.
            if (!list.Contains(obj))
            {
                list.Add(obj);
            }
        }

        /// <summary>
        /// The level number is not passed on; each list checks its own missions.
        /// </summary>
        public void OnLevelUp(int level)
        {
            foreach(var ml in list)
            {
                ml.OnLevelUp();
            }
        }

        public List<Mission> GetActiveMissions()
        {
            var active = new List<Mission>();
            for(int i =0; i < list.Count; i++)
            {
                for(int j = 0; j < list[i].missions.Count; j++)
                {
                    var mission = list[i].missions[j];
                    // A mission counts as active when IsActive is set and IsComplete is not.
                    if(mission.IsActive && !mission.IsComplete)
                    {
                        active.Add(mission);
                    }
                }
            }
            return active;
        }

        public List<Mission> GetCompletedMissions()
        {
            var active = new List<Mission>();
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list[i].missions.Count; j++)
                {
                    var mission = list[i].missions[j];
                    // Completed missions are returned whether or not IsActive is still set.
                    if (mission.IsComplete)
                    {
                        active.Add(mission);
                    }
                }
            }
            return active;
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<MissionList>("RegisterMissions", AddToMissionList);
            EventHandler.UnregisterEvent<int>("OnLevelUp", OnLevelUp);
        }

        void ResetAllMissions()
        {
            foreach(var mission in  list)
            {
                mission.ResetMission();
            }
        }
    }
}
