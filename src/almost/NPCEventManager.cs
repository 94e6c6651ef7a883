/*
 * Drives the configured NPCEvents. On "OnSave" each event saves its data, and on "OnGameReady"
 * each event loads. Every inactive event gets a chain of one-shot Scheduler callbacks. Each
 * callback either starts the event, which ends the chain, or schedules the next callback, and
 * StopEvent restarts the chain. NPCEvent adds itself to and removes itself from activeEvents
 * directly.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    public class NPCEventManager : MonoBehaviour
    {
        public Setting difficulty;
        public List<NPCEvent> events = new List<NPCEvent>();

        public List<NPCEvent> activeEvents = new List<NPCEvent>();

        private void Awake()
        {
            EventHandler.RegisterEvent("OnGameReady", OnGameReady);
            EventHandler.RegisterEvent("OnSave", OnSave);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent("OnGameReady", OnGameReady);
            EventHandler.UnregisterEvent("OnSave", OnSave);
        }

        public int ActiveEvents
        {
            get
            {
                return activeEvents.Count;
            }
        }

        public void OnSave()
        {
            for (int i = 0; i < events.Count; i++)
            {
                events[i].OnSave();
            }
        }

        /// <summary>
        /// Loads every event, then starts its periodic check; events resumed as active get their
        /// check from StopEvent instead.
        /// </summary>
        public void OnGameReady()
        {
            for (int i = 0; i < events.Count; i++)
            {
                events[i].OnLoaded(this);
                // Events restored as active are skipped, so no event runs two check chains.
                if (!activeEvents.Contains(events[i]))
                    ScheduleEventCheck(events[i]);
            }
        }

        public void ScheduleEventCheck(NPCEvent nEvent)
        {
            Scheduler.Schedule(nEvent.checkInterval, () =>
            {
                // Difficulty 0 blocks every event. probability is a percentage, so a value of 25
                // passes roughly one check in four.
                if (Singleton<GameSettingManager>.Instance.Difficulty > 0 && nEvent.CanStart(this) && Random.Range(0f, 100f) < nEvent.probability)
                {
                    nEvent.StartEvent(this);
                }
                else
                {
                    ScheduleEventCheck(nEvent);
                }
            });
        }

        /// <summary>
        /// These start the first and second configured events directly and skip CanStart, so they
        /// depend on the order of the list.
        /// </summary>
        public void StartSnitch()
        {
            events[0].StartEvent(this);
        }

        public void StartCrackheads()
        {
            events[1].StartEvent(this);
        }
    }
}
