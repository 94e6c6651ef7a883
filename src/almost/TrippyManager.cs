/*
 * Coordinates every trippy event listed in events. On "OnGameReady" it loads each one and on
 * "OnSave" it saves each one. On each "OnPlayerGotHigh" it records the high level and last strain
 * and picks, for each event, whether to show its trigger, its hint or nothing. Starting any event
 * hides every hint and trigger, and no new ones appear while activeEvents is not empty. Player
 * death fails each active event.
 */
namespace almost {

    using System.Collections.Generic;
    using Opsive.Shared.Events;
    using PathologicalGames;
    using UnityEngine;

    public class TrippyManager : MonoBehaviour {

        public List<TrippyEvent> events = new List<TrippyEvent>();
        public List<TrippyEvent> activeEvents = new List<TrippyEvent>();

        private bool isReady;
        private StrainItem lastStrain;
        private float high;

        public AttributeTracker HighTracker { get; set; }

        private void Awake() {
            EventHandler.RegisterEvent("OnGameReady", OnGameReady);
            EventHandler.RegisterEvent("OnSave", OnSave);
            EventHandler.RegisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
            EventHandler.RegisterEvent<GameObject, string, int>("OnPlayerDeath", OnDead);
        }
        private void OnDestroy() {
            EventHandler.UnregisterEvent("OnGameReady", OnGameReady);
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
            EventHandler.UnregisterEvent<GameObject, string, int>("OnPlayerDeath", OnDead);

        }

        public int ActiveEvents { get { return activeEvents.Count; } }

        public void OnSave() {
            for (int i = 0; i < events.Count; i++) {
                events[i].OnSave();
            }
        }
        public void OnGameReady() {
            for (int i = 0; i < events.Count; i++) {
                events[i].OnLoaded(this);
            }
            isReady = true;
        }

        private void OnDead(GameObject player, string arg2, int arg3) {
            // The loop runs backwards because StopEvent removes the event from activeEvents.
            for (int i = activeEvents.Count - 1; i >= 0; i--) {
                activeEvents[i].StopEvent(false, false);
            }
        }

        private void OnGotHigh(AttributeTracker tracker, BI item, float amount) {
            HighTracker = tracker;
            high = tracker.High;

            // The tracker and high are stored first, so they stay current even when the update is
            // skipped: before loading, during a run, or below Average difficulty.
            if (!isReady || activeEvents.Count > 0 || Singleton<GameSettingManager>.Instance.Difficulty < Setting.Difficulty.Average) {
                return;
            }

            if (item != null) {
                // A joint supplies its strain and a strain item is its own strain; any other item
                // keeps the previous lastStrain.
                if (item is JointItem) {
                    lastStrain = (item as JointItem).strain;
                }
                if (item is StrainItem) {
                    lastStrain = item as StrainItem;
                }
            }
            UpdateTriggers();
        }

        public void OnEventStarted(TrippyEvent trippyEvent) {
            // The guard keeps a duplicate start from adding the event twice.
            if (!activeEvents.Contains(trippyEvent)) {
                activeEvents.Add(trippyEvent);
                for (int i = 0; i < events.Count; i++) {
                    events[i].ShowHint(false);
                    events[i].ShowTrigger(false);
                }
            }
        }

        private void UpdateTriggers() {

            for (int i = 0; i < events.Count; i++) {
                var trippyEvent = events[i];
                // The trigger takes priority; an event shows at most one of trigger and hint.
                if (trippyEvent.CanShowTrigger(lastStrain, high)) {
                    trippyEvent.ShowTrigger(true);
                    trippyEvent.ShowHint(false);
                } else if (trippyEvent.CanShowHint(lastStrain, high)) {
                    trippyEvent.ShowTrigger(false);
                    trippyEvent.ShowHint(true);
                } else {
                    trippyEvent.ShowTrigger(false);
                    trippyEvent.ShowHint(false);
                }
            }
        }
        private void Trigger() {

            events[0].StartEvent();
        }
    }
}
