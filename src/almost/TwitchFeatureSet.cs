/*
 * Groups named Twitch features into one set that is switched on and off together. Switching on can
 * be blocked by player level, a timed window with cooldown, a use cap with cooldown, the player's
 * high and a random roll. Initialize matches featureIDs against TwitchManager's features, links
 * each match back to this set, then applies startEnabled through EnableFeatures. EnableFeatures
 * switches every feature in the set and broadcasts "FeatureSetChanged" for the HUD. While a timed
 * set is on, RequirementsCheck reschedules itself every 1.1 seconds and closes the set when its
 * window ends or the high falls below MinHigh. A capped set closes from OnFeatureTriggered once
 * its uses reach MaxUses.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using TwitchConnect;
using Opsive.Shared.Game;

namespace almost
{
    [CreateAssetMenu(menuName = "WeedShop3/TwitchFeatureSet", fileName = "FeatureSet")]
    public class TwitchFeatureSet : ScriptableObject
    {
        public string setID;
        public List<Feature> features = new List<Feature>();
        public List<string> featureIDs;

        public bool startEnabled;
        public bool IsEnabled { get; set; }
        public bool showInOverlay = true;

        public bool IsTimed;
        public float TimeActive;
        public float TimeCooldown;

        public bool IsCapped;
        public float MaxUses;
        public float UseCooldown;

        public bool IsStoned;
        public float MinHigh;

        public bool IsLevelLocked;
        public float MinLevel;

        public bool IsRandom;
        public float Probability;
        
        /// <summary>
        /// Time.realtimeSinceStartup when the current active window began; the timed checks measure
        /// TimeActive and TimeCooldown from here, in real seconds unaffected by timeScale.
        /// </summary>
        public float _lastActive;
        public float _lastComplete;
        /// <summary>
        /// Counted as a float and compared against MaxUses; it is left at the cap after completion
        /// so CanEnable can apply UseCooldown, and reset on the next enable.
        /// </summary>
        public float _totalUseCount;
        
        /// <summary>
        /// Handle of the pending RequirementsCheck, kept so it can be cancelled on disable or
        /// before rescheduling.
        /// </summary>
        ScheduledEventBase reqCheck;

        public void Initialize()
        {
            // Cleared first so calling Initialize again does not append the same features twice to
            // this list.
            features.Clear();
            for (int i = 0; i < featureIDs.Count; i++)
            {
                for (int j = 0; j < TwitchManager.instance.features.Count; j++)
                {
                    // Case-insensitive name match; every manager feature with a matching name is
                    // added, and an ID with no match is skipped without error.
                    if (featureIDs[i].ToLower() == TwitchManager.instance.features[j].name.ToLower())
                    {
                        features.Add(TwitchManager.instance.features[j]);
                        TwitchManager.instance.features[j].AddFeatureSet(this);
                    }
                }
            }
            EnableFeatures(startEnabled);
        }

        public void EnableFeatures(bool isEnable)
        {
            // Only switching on is gated; switching off always goes through, even when the set is
            // already off.
            if(isEnable && !CanEnable()) { return; }

            if(isEnable)
            {
                // The bookkeeping runs before IsEnabled changes, so CanEnable and OnFeatureEnabled
                // still see the previous state.
                OnFeatureEnabled();
            }
            else
            {
                OnFeatureDisabled();
            }

            IsEnabled = isEnable;
            for(int i = 0; i < features.Count; i++)
            {
                if(isEnable)
                {
                    features[i].Enable();
                }
                else
                {
                    features[i].Disable();
                }
            }

            if(showInOverlay)
            {
                // The features list itself is sent, and TwitchHUD compares it by reference to know
                // which set went off.
                EventHandler.ExecuteEvent<List<Feature>, bool>("FeatureSetChanged", features, isEnable);
            }
        }

        void OnFeatureEnabled()
        {
            // A new window starts only if the last one has run out. Example: TimeActive 60, last
            // start at 100. Enabled again at 130, the window is kept and ends at 160. Enabled at
            // 200, a new window starts at 200.
            if(Time.realtimeSinceStartup - _lastActive > TimeActive)
            {
                _lastActive = Time.realtimeSinceStartup;
            }

            // Gives a fresh set of MaxUses after a completed cap; CanEnable has already made sure
            // UseCooldown passed.
            if(_totalUseCount >= MaxUses)
            {
                _totalUseCount = 0;
            }

            if(IsTimed)
            {
                if(reqCheck!= null)
                {
                    SchedulerBase.Cancel(reqCheck);
                }
                // Checks every 1.1 seconds while enabled; any earlier pending check is cancelled
                // first so only one is ever scheduled.
                reqCheck = SchedulerBase.Schedule(1.1f, RequirementsCheck);
            }
        }

        void OnFeatureDisabled()
        {
            if(IsTimed)
            {
                if(reqCheck != null)
                {
                    SchedulerBase.Cancel(reqCheck);
                    reqCheck = null;
                }
            }
        }    

        public void OnFeatureTriggered()
        {
            // Triggers while the set is off are ignored, so uses only count during an active
            // period.
            if(!IsEnabled) {return; }

            if(IsCapped)
            {
                _totalUseCount++;
                // Example: MaxUses 3, so the third trigger brings the count to 3 and closes the
                // set.
                if(_totalUseCount >= MaxUses)
                {
                    OnFeatureComplete();
                }
            }
        }

        void OnFeatureComplete()
        {
            if(IsCapped)
            {
                // Stamped only for capped sets because only the UseCooldown check reads
                // _lastComplete.
                _lastComplete = Time.realtimeSinceStartup;
            }
            EnableFeatures(false);
        }

        public void RequirementsCheck()
        {
            if(IsTimed)
            {
                // Check Time
                if(Time.realtimeSinceStartup - _lastActive > TimeActive)
                {
                    OnFeatureComplete();
                }
            }

            if(IsStoned)
            {
                if(HighManager.Instance.High < MinHigh)
                {
                    OnFeatureComplete();
                }
            }

            // Reschedules only while still on; if a check above closed the set, IsEnabled is now
            // false and the chain stops.
            if(IsTimed && IsEnabled)
            {
                if(reqCheck != null)
                {
                    SchedulerBase.Cancel(reqCheck);
                }
                reqCheck = SchedulerBase.Schedule(1.1f, RequirementsCheck);
            }
        }

        public bool CanEnable()
        {
            if(IsLevelLocked)
            {
                if(Main.Instance.Level < MinLevel)
                {
                    return false;
                }
            }

            // Example: TimeActive 60, TimeCooldown 30, _lastActive 100. At 150 the set is still
            // inside its window and is allowed. At 170 it is 10 seconds into cooldown and blocked.
            // From 190 on it is allowed.
            if(IsTimed)
            {
                // Check Time
                if(Time.realtimeSinceStartup - _lastActive > TimeActive)
                {
                    // Beyond Active Time
                    if(Time.realtimeSinceStartup - _lastActive - TimeActive < TimeCooldown)
                    {
                        // Still on Cooldown
                        return false;
                    }
                }
            }

            if(IsCapped)
            {
                // The cooldown applies only while the count sits at the cap, that is, after a
                // capped completion.
                if(_totalUseCount >= MaxUses)
                {
                    if(Time.realtimeSinceStartup - _lastComplete < UseCooldown)
                    {
                        // still on cooldown
                        return false;
                    }
                }
            }

            if(IsStoned)
            {
                if(HighManager.Instance.High < MinHigh)
                {
                    // Not High Enough
                    return false;
                }
            }

            if(IsRandom)
            {
                // Random.Range with floats includes both ends; the roll passes when it is at most
                // Probability, so 1 always passes. Each CanEnable call rolls again.
                var rand = Random.Range(0f, 1f);
                if(rand > Probability)
                {
                    // Not successful roll 
                    return false;
                }
            }

            return true;
        }
    }
}
