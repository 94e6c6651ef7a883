/*
 * Holds one set of missions for a shop and forwards lifecycle calls to each of them. Start
 * announces the list through RegisterMissions so the manager can collect it. OnLoaded stores the
 * shop and then calls Setup on every mission with this list.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class MissionList : MonoBehaviour
    {
        public List<Mission> missions;

        public Shop shop { get; set; }

        bool isInitialized;

        private void Start()
        {
            EventHandler.ExecuteEvent<MissionList>("RegisterMissions", this);
        }

        public void OnLoaded(Shop shop)
        {
            this.shop = shop;
            InitializeMissions();
        }

        public void InitializeMissions()
        {
            foreach (var m in missions)
            {
                m.Setup(this);
            }
        }

        public void OnSave()
        {
            foreach (var mission in missions)
            {
                // Only missions that are active and not yet complete write their data.
                if(mission.IsActive && !mission.IsComplete)
                {
                    mission.SaveData();
                }
            }
        }

        public void OnLevelUp()
        {
            foreach(var mission in missions)
            {
                // Each mission decides through ShouldActivate whether a new level activates it.
                if (mission.ShouldActivate())
                {
                    mission.ActivateMission();
                }
            }
        }

        public void ResetMission()
        {
            foreach (var mission in missions)
            {
                mission.Reset();
            }
        }
    }
}
