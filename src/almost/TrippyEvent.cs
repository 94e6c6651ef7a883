/*
 * Runs a timed "trippy" challenge inside a trigger zone. The zone remembers the player's
 * character, and saved counters keyed by id decide when the event may be offered. The manager
 * calls OnLoaded to read those counters, then polls CanShowTrigger and CanShowHint. StartEvent
 * marks the event active, registers it with the manager, computes this run's target count and time
 * limit, and pushes a task notification. OnStart is a separate step that starts effects and the
 * one-second timer. StopEvent ends the run as a success or failure, updates the counters and
 * cooldown timestamps, and then calls OnStop. OnStop restores the player state and spawns the
 * reward.
 */
namespace almost {

    using System.Collections;
    using System.Collections.Generic;
    using DarkTonic.MasterAudio;
    using Opsive.Shared.Events;
    using Opsive.Shared.Game;
    using Opsive.UltimateCharacterController.Character;
    using Opsive.UltimateCharacterController.Character.Abilities;
    using Opsive.UltimateCharacterController.Character.Abilities.Items;
    using Opsive.UltimateCharacterController.StateSystem;
    using PathologicalGames;
    using UnityEngine;
    using UnityEngine.AI;

    public class TrippyEvent : MonoBehaviour {

        public enum TimeOfDay { Day, Night, Whenever }

        public string id;
        public string[] eventTitle;
        public string eventDesc;
        public Sprite icon;
        public Color color;
        public string startSound;
        public AudioSource bgrSound;

        /// <summary>
        /// The very low default lets any high value pass unless a designer raises it.
        /// </summary>
        public int minHigh = -100000;
        public int minLevel;
        public int hintHigh;

        public TimeOfDay timeOfDay = TimeOfDay.Whenever;
        public StrainItem requiredStrain;
        /// <summary>
        /// Minimum time that must pass since data.lA, the last start or stop, before the trigger or
        /// hint can appear again.
        /// </summary>
        public int coolDownTime;
        /// <summary>
        /// Minimum time since the last success (data.lC) before the hint can appear; the trigger
        /// does not check it.
        /// </summary>
        public int coolDownComplete;
        /// <summary>
        /// Number of successes after which a success also counts as a completion; see
        /// SpawnFinalReward.
        /// </summary>
        public int timesToCompletion;

        public bool showHint;

        /// <summary>
        /// These four values scale the difficulty in CalculateRequirements: more successes raise
        /// the count and more completions shorten the time.
        /// </summary>
        public int baseCount;
        public int countIncrement;
        public int baseTime;
        public int timeDecrement;
        protected int reqCount;
        protected int curCount;

        public TrippyTrigger hint;
        public TrippyTrigger trigger;
        public string playerTag = "Player";

        /// <summary>
        /// Set by StartEvent and cleared by StopEvent; it keeps both methods from running twice and
        /// keeps the player reference alive during a run.
        /// </summary>
        protected bool IsActive;
        protected TrippyEventData data;
        protected TrippyManager manager;
        protected NotificationData notification;
        protected float totalTime;
        protected float timePassed;
        [HideInInspector]
        public SpawnPool pool;
        public List<BI> randomItems = new List<BI>();
        /// <summary>
        /// Set when the player enters the zone and cleared on exit only while inactive, so a run
        /// keeps its player even outside the zone; OnStop clears it.
        /// </summary>
        protected UltimateCharacterLocomotion player;

        public int xpPerEvent;
        public int xpPerLevel;
        public int cashPerEvent;
        public int cashPerLevel;

        protected bool MatchesTime {
            get {
                if (timeOfDay == TimeOfDay.Whenever) {
                    return true;
                }
                var isNight = EnviroSky.instance.isNight;
                // && binds tighter than ||, so this is true only when the night flag agrees with
                // the chosen Day or Night phase.
                return isNight && timeOfDay == TimeOfDay.Night || (!isNight && timeOfDay == TimeOfDay.Day);
            }
        }
        /// <summary>
        /// This only tests the stored reference, so it also holds during a run after the player has
        /// left the zone.
        /// </summary>
        protected bool PlayerInZone {
            get {
                return player != null;
            }
        }
        public virtual string Title {
            get {
                // Joins the words with single spaces, so {"Big","Trip"} gives "Big Trip" and an
                // empty array gives an empty string.
                var title = "";
                for (int i = 0; i < eventTitle.Length; i++) {
                    if (i != 0) {
                        title += " ";
                    }
                    title += eventTitle[i];
                }
                return title;
            }
        }
        public virtual string Description {
            get {
                return eventDesc;
            }
        }
        public virtual string Progress { get; }
        public float TimeLeft { get { return totalTime - timePassed; } }

        public float TimeProgress { get { return timePassed / totalTime; } }

        public virtual bool WasInterrupted { get; }


        private void Awake() {
            pool = GetComponentInParent<SpawnPool>();
        }

        public void OnLoaded(TrippyManager manager) {
            this.manager = manager;
            // Persisted under the "TE" group and this event's id, with a fresh TrippyEventData
            // passed as the third argument.
            data = ASS.Load("TE", id, new TrippyEventData());
            // Built once and reused for every update and hide message; timeTotal here reflects
            // totalTime before any run, and UpdateNotificationData refreshes it.
            notification = new NotificationData {
                id = id,
                icon = icon,
                timeTotal = (int)totalTime,
                timeRemaining = 0,
                title = Title,
                message = Description,
                color = color
            };
        }

        public void OnSave() {
            ASS.Save("TE", id, data);
        }

        private void OnTriggerEnter(Collider other) {
            // The tag is read from the attached rigidbody, so any child collider of the tagged
            // body counts as the player.
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag)) {
                player = other.gameObject.GetCachedParentComponent<UltimateCharacterLocomotion>();
            }
        }

        private void OnTriggerExit(Collider other) {
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag)) {
                if (player == other.gameObject.GetCachedParentComponent<UltimateCharacterLocomotion>()) {
                    // While a run is active the reference is kept so that OnStop can still use the
                    // player.
                    if (!IsActive) {
                        player = null;
                    }
                }
            }
        }

        public virtual bool CanShowTrigger(StrainItem strain, float high) {

            if (player != null && !IsActive) {
                if (requiredStrain == null || requiredStrain == strain) {
                    // Cooldown rule: Time - lA must reach coolDownTime; with lA=100,
                    // coolDownTime=30 and Time=120 the gap is 20, so this returns false.
                    if (minLevel <= Singleton<Main>.Instance.Level && minHigh <= high && coolDownTime <= Singleton<TM>.Instance.Time - data.lA) {
                        return MatchesTime;
                    }
                }
            }
            return false;
        }
        public virtual bool CanShowHint(StrainItem strain, float high) {
            // Unlike the trigger, the hint ignores requiredStrain, uses hintHigh instead of
            // minHigh, and also waits out the completion cooldown.
            return player != null && showHint && !IsActive && minLevel <= Singleton<Main>.Instance.Level && hintHigh <= high && coolDownTime <= Singleton<TM>.Instance.Time - data.lA && coolDownComplete <= Singleton<TM>.Instance.Time - data.lC && MatchesTime;
        }

        public virtual void StartEvent() {
            if (IsActive) {
                return;
            }
            IsActive = true;
            // If the event starts without the player in the zone, it falls back to the main
            // player's locomotion.
            if (player == null) {
                player = Singleton<Main>.Instance.Player.GetCachedComponent<UltimateCharacterLocomotion>();
            }

            UnequipItem(false);
            StateManager.SetState(player.gameObject, "Tripping", true);
            // The manager adds this event to its active list and hides every hint and trigger.
            manager.OnEventStarted(this);

            MasterAudio.PlaySoundAndForget("trippy start");
            MasterAudio.PlaySound3DAtTransformAndForget(startSound, player.transform);
            EventHandler.ExecuteEvent("OnStartTripping", this);
            // Requirements must be computed before the notification, so the notification shows
            // this run's count and time.
            CalculateRequirements();
            UpdateNotificationData();
        }

        public virtual void StopEvent(bool isSuccess, bool isSilent = false) {
            if (!IsActive) {
                return;
            }
            IsActive = false;

            // Leaving the active list lets the manager react to new highs again.
            if (manager.activeEvents.Contains(this)) {
                manager.activeEvents.Remove(this);
            }
            // Stopping by name matches the name-based StartCoroutine in StartTimer.
            StopCoroutine("TimerRoutine");
            EventHandler.ExecuteEvent<NotificationData>("HideTaskNotification", notification);

            if (!isSilent) {
                EventHandler.ExecuteEvent("OnStopTripping", this, isSuccess);
            }
            // lA is stamped on both outcomes and starts the general cooldown; lC only moves on
            // success.
            data.lA = Singleton<TM>.Instance.Time;
            if (isSuccess) {
                data.s++;
                data.lC = Singleton<TM>.Instance.Time;
            } else {
                data.f++;
            }
            // OnStop runs after the counters change, so SpawnFinalReward already sees the
            // incremented success count.
            OnStop(isSuccess);
        }

        protected virtual void UpdateNotificationData() {
            notification.timeTotal = (int)totalTime;
            notification.timeRemaining = (int)TimeLeft;
            notification.message = Description;
            EventHandler.ExecuteEvent<NotificationData>("UpdateTaskNotification", notification);
        }

        public void StartTimer() {
            UpdateNotificationData();
            StopCoroutine("TimerRoutine");
            StartCoroutine("TimerRoutine");
        }

        private IEnumerator TimerRoutine() {
            // The first tick comes after one second and each later tick adds 1; with totalTime 40
            // the loop exits after about 41 seconds and fails the event, unless WasInterrupted or
            // StopEvent ends it earlier.
            timePassed = 0;

            yield return new WaitForSeconds(1f);
            while (timePassed < totalTime && !WasInterrupted) {
                timePassed += 1;
                UpdateNotificationData();
                yield return new WaitForSeconds(1f);
            }
            StopEvent(false, false);
        }

        public virtual void ShowHint(bool isShow) {

            if (hint != null) {
                hint.Show(this, isShow);
            }
        }
        public virtual void ShowTrigger(bool isShow) {
            if (trigger != null) {
                trigger.Show(this, isShow);
            }
        }

        public virtual void CalculateRequirements() {
            // Example: baseCount 5, countIncrement 2 and s=3 give reqCount 11; baseTime 60,
            // timeDecrement 10 and c=2 give totalTime 40.
            reqCount = baseCount + data.s * countIncrement;
            totalTime = baseTime - data.c * timeDecrement;
            curCount = 0;
            timePassed = 0;
        }

        public virtual void OnStart() {

            EventHandler.ExecuteEvent("TrippyFX", true);
            bgrSound.Play();
            // A non-positive totalTime, for example after many completions, means no timer runs
            // and the run has no time limit.
            if (totalTime > 0) {
                StartTimer();
            }
        }

        public virtual void OnStop(bool isSuccess) {

            // player must still be set here; it is cleared at the end of this method.
            StateManager.SetState(player.gameObject, "Tripping", false);
            if (isSuccess) {
                // The reward goes two metres in front of the player, snapped to the nearest
                // NavMesh point within 5 units when one exists.
                var point = player.transform.position + player.transform.forward * 2;
                if (NavMesh.SamplePosition(point, out var hit, 5, NavMesh.AllAreas)) {
                    SpawnFinalReward(hit.position);
                } else {
                    SpawnFinalReward(point);
                }
            } else {
                MasterAudio.PlaySoundAndForget("trippy fail");
                SpawnFailCrate(player.transform.position + player.transform.forward + player.transform.up);
            }

            EventHandler.ExecuteEvent("TrippyFX", false);

            bgrSound.Stop();
            player = null;
        }

        public virtual BO SpawnRandomReward(Vector3 atPosition) {
            // Random.Range with ints excludes the upper bound, so any index can be picked; an
            // empty list throws on indexing.
            var randomItem = randomItems[Random.Range(0, randomItems.Count)];
            var obj = Instantiate(randomItem.prefab, atPosition, Quaternion.identity);
            var worldObj = obj.GetComponent<BO>();
            worldObj.itemData = new ItemData {
                Item = randomItem,
                Quality = Random.Range(25, 100),
                position = obj.transform.position,
                rotation = obj.transform.rotation
            };
            return worldObj;
        }

        public virtual GameObject SpawnFinalReward(Vector3 atPosition) {
            // Pay scales with completions before this reward; cashPerEvent 100, cashPerLevel 50
            // and c=2 give 200.
            var cash = cashPerEvent + cashPerLevel * data.c;
            var xp = xpPerEvent + xpPerLevel * data.c;

            TrippyReward reward = new TrippyReward {
                cash = cash,
                xp = xp
            };

            // With timesToCompletion 3, the third success raises c, clears s and f, and adds the
            // subclass's completion bonus.
            if (data.s >= timesToCompletion) {
                data.c++;
                data.s = 0;
                data.f = 0;
                AddCompleteReward(ref reward);
            }
            AddReward(ref reward);

            // Crates come from the SpawnPool found above this object in Awake.
            var crate = pool.Spawn("RewardCrate", atPosition, Quaternion.identity).gameObject;
            crate.GetComponent<RewardCrate>().Setup(reward, pool);
            return crate;
        }

        public void SpawnFailCrate(Vector3 atPosition) {
        }

        /// <summary>
        /// Subclass hook that can change or replace the reward before the crate is set up; it is
        /// called on every success, after AddCompleteReward.
        /// </summary>
        public virtual void AddReward(ref TrippyReward reward) {

        }

        public virtual void AddCompleteReward(ref TrippyReward reward) {

        }

        public virtual void OnPickup(TrippyPickup trippyPickup) {

        }

        protected void UnequipEverything() {
            StopUse();
            if (player != null) {
                player.GetAbility<UnequipEverything>()?.StartAbility(true);
            }
        }

        protected void StopUse() {
            if (player == null) {
                return;
            }
            player.GetAbility<SmokeSomething>()?.StopAbility(true);
            var uses = player.GetAbilities<Use>();
            foreach (var use in uses) {
                use.StopAbility(true);
            }
        }

        protected void EquipItem(InventoryItem equipItem) {
            player.GetAbility<EquipInventoryItem>().StartAbility(equipItem, true);
        }

        /// <summary>
        /// Any use ability is stopped first; the unequip ability then runs with a callback that
        /// unequips everything else.
        /// </summary>
        protected void UnequipItem(bool skipInventory) {
            StopUse();
            if (player == null) {
                return;
            }
            player.GetAbility<UnequipInventoryItem>().StartAbility(false, true, skipInventory, () => UnequipEverything());
        }
    }

    [System.Serializable]
    public class TrippyReward {
        public int cash;
        public int xp;
        public List<InventoryItem> items;
    }
}
