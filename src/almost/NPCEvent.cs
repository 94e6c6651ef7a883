/*
 * Base for timed NPC world events. NPCEventManager calls OnLoaded and then polls CanStart on a
 * schedule. StartEvent marks the event active, joins the manager's shared activeEvents list and
 * runs OnStart. StopEvent stores the stop time, leaves the list, reschedules the check and runs
 * OnStop. Data is saved through ASS under "EV" and the id, so an event that was active at save
 * time restarts on load.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class NPCEvent : MonoBehaviour
    {
        public string id;

        public int minLevel;
        public int minCash;
        public int minWeed;
        /// <summary>
        /// The large negative default lets the high-level condition pass unless a value is set.
        /// </summary>
        public int minHigh = -100000;
        public TimeOfDay timeOfDay = TimeOfDay.Whenever;
        public int coolDownTime;
        /// <summary>
        /// Compared with the manager's count of all active events, not only this one's, so a value
        /// of 1 means the event starts only when no event is running.
        /// </summary>
        public int maxEvents = 1;
        public float probability;
        public int checkInterval;

        public NPCEventData data;

        protected NPCEventManager manager;

        public enum TimeOfDay
        {
            Day,
            Night,
            Whenever
        }

        private void Awake()
        {
            EventHandler.RegisterEvent<NPC>("OnNPCDespawned", OnNPCDespawned);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<NPC>("OnNPCDespawned", OnNPCDespawned);
        }

        public void OnLoaded(NPCEventManager manager)
        {
            data = ASS.Load<NPCEventData>("EV", id, new NPCEventData());
            if (data.isActive)
            {
                StartEvent(manager);
            }
        }

        public void OnSave()
        {
            ASS.Save<NPCEventData>("EV", id, data);
        }

        public virtual bool CanStart(NPCEventManager manager)
        {
            // The cooldown counts from lastActive, which StopEvent sets. With coolDownTime 300, TM
            // time 1000 and lastActive 800, only 200 has passed, so the event cannot start yet.
            return !data.isActive
                && minLevel <= Singleton<Main>.Instance.Level
                && minHigh <= Singleton<HighManager>.Instance.CurrentHighLevel.minHigh
                && minCash <= Singleton<Main>.Instance.Cash
                && minWeed <= Singleton<Main>.Instance.Inventory.TotalWeed
                && coolDownTime <= Singleton<TM>.Instance.Time - data.lastActive
                && (maxEvents) > manager.ActiveEvents
                && MatchesTime;
        }

        private bool MatchesTime
        {
            get
            {
                if (timeOfDay == TimeOfDay.Whenever)
                {
                    return true;
                }
                else
                {
                    bool isNight = EnviroSky.instance.isNight;
                    return (isNight && timeOfDay == TimeOfDay.Night) || (!isNight && timeOfDay == TimeOfDay.Day);
                }
            }
        }

        public virtual void StartEvent(NPCEventManager manager)
        {
            this.manager = manager;
            data.isActive = true;

            if (manager.activeEvents.Contains(this) == false)
            {
                manager.activeEvents.Add(this);
            }
            OnStart();
        }

        public virtual void StopEvent()
        {
            data.lastActive = Singleton<TM>.Instance.Time;
            data.isActive = false;

            // Rescheduling only when the event was in the list keeps a repeated StopEvent from
            // starting a second check chain.
            if (manager.activeEvents.Contains(this))
            {
                manager.activeEvents.Remove(this);
                manager.ScheduleEventCheck(this);
            }

            OnStop();
        }

        protected virtual void OnStart()
        {

        }

        protected virtual void OnStop()
        {

        }

        protected virtual void OnNPCDespawned(NPC npc)
        {

        }
    }
}
