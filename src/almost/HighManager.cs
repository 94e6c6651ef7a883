/*
 * Keeps track of the player's current high level. Each "OnPlayerGotHigh" event stores the sending
 * tracker and picks the HighLevel from highs whose minHigh is the largest one below the current
 * high. When that level changes, it sets the level's maxHigh from the next entry and raises
 * "OnHighLevelChanged". Other code reads High, GetXP and HighEventsEnabled from the singleton.
 * highs needs at least one entry, because Start selects highs[0].
 */
using DarkTonic.MasterAudio;
using DarkTonic.MasterAudio.Examples;
using Opsive.Shared.Events;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using Opsive.UltimateCharacterController.Demo.Utility;
using Opsive.UltimateCharacterController.Items;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Opsive.UltimateCharacterController.Demo;
using Opsive.UltimateCharacterController.Character.Abilities;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    [Serializable]
    public class HighLevel
    {
        public float minHigh;
        public string highName;
        public float maxHigh;

        public void Activate(bool isActivate)
        {
        }
    }


    public class HighManager : Singleton<HighManager>
    {
        public List<HighLevel> highs;
        public AttributeTracker HighTracker;
        public HighLevel CurrentHighLevel;

        /// <summary>
        /// Returns 0 until the first high event has supplied a tracker.
        /// </summary>
        public float High
        {
            get
            {
                if (HighTracker == null)
                {
                    return 0;
                }

                return HighTracker.High;
            }
        }

        public bool HighEventsEnabled {
            get
            {
                // Compares enum order, so Trippy and any difficulty declared after it enable high
                // events.
                return Singleton<GameSettingManager>.Instance.Difficulty >= Setting.Difficulty.Trippy;
            }
        }

        private void Start()
        {
            SetNewHighLevel(highs[0]);
        }

        /// <summary>
        /// Gives a 1.5x bonus above a high of 100, truncated to an int: 10 becomes 15, 7 becomes
        /// 10.
        /// </summary>
        public int GetXP(int xp)
        {
            if (HighTracker != null && HighTracker.High > 100)
            {
                return (int)(xp * 1.5f);
            }

            return xp;
        }

        public void OnEnable()
        {
            EventHandler.RegisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
        }

        public void OnDisable()
        {
            EventHandler.UnregisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
        }

        void OnGotHigh(AttributeTracker tracker, BI item, float amount)
        {
            HighTracker = tracker;
            UpdateHighLevel(tracker);
        }

        void UpdateHighLevel(AttributeTracker tracker)
        {
            // Starts from the first entry and moves to any later entry with a higher minHigh that
            // the current high exceeds. For minHigh values 0, 50, 100 and a high of 75, the result
            // is the 50 level.
            HighLevel newHigh = highs[0];
            for (int i = 0; i < highs.Count; i++)
            {
                HighLevel hl = highs[i];
                if (tracker.High > hl.minHigh && newHigh.minHigh < hl.minHigh)
                {
                    newHigh = hl;
                }
            }

            // Levels are compared by reference, so the change event fires only when a different
            // entry is chosen.
            if (CurrentHighLevel != newHigh)
            {
                SetNewHighLevel(newHigh);
            }
        }

        public void SetNewHighLevel(HighLevel high)
        {
            if (CurrentHighLevel != null)
            {
                CurrentHighLevel.Activate(false);
            }

            CurrentHighLevel = high;

            int index = highs.IndexOf(high);
            // The last entry in highs keeps whatever maxHigh it already has.
            if (index < highs.Count - 1)
            {
                high.maxHigh = highs[index + 1].minHigh;
            }

            CurrentHighLevel.Activate(true);
            // When called from Start before any high event, HighTracker is still null in this
            // event.
            EventHandler.ExecuteEvent<AttributeTracker, HighLevel>("OnHighLevelChanged", HighTracker, CurrentHighLevel);
        }

        public void UpdateHighEvents(BI item, float currentHigh)
        {

        }
    }
}
