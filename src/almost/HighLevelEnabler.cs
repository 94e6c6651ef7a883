/*
 * Turns target on or off from "OnPlayerGotHigh" events, but only when HighManager reports high
 * events enabled. While above minHighLevel, target is active, or inactive when invert is set. With
 * disableOnBelow, a decrease that drops the high below the threshold applies the opposite state.
 * The component listens only while enabled.
 */
using System;
using UnityEngine;

namespace almost
{
    public class HighLevelEnabler : MonoBehaviour
    {
        public GameObject target;
        public float minHighLevel;
        public bool disableOnBelow;
        public bool invert;
        public BI requiredBI;

        private void OnEnable()
        {
            Opsive.Shared.Events.EventHandler.RegisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
        }

        private void OnDisable()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
        }

        void OnGotHigh(AttributeTracker tracker, BI strainType, float amount)
        {
            if (!Singleton<HighManager>.Instance.HighEventsEnabled)
            {
                return;
            }

            // The strain filter applies only to increases, so a falling high still reaches the
            // below-threshold branch for any strain. A joint is compared by its strain.
            if (requiredBI != null && amount > 0)
            {
                if (strainType is JointItem)
                {
                    if ((strainType as JointItem).strain != requiredBI)
                    {
                        return;
                    }
                }
                else
                {
                    if (strainType != requiredBI)
                    {
                        return;
                    }
                }
            }

            // This is checked before the decrease branch. Any event at a high above the threshold,
            // rising or falling, re-applies the "on" state.
            if (tracker.High > minHighLevel)
            {
                target.SetActive(invert ? false : true);
                return;
            }

            // Both comparisons are strict, so a high exactly at minHighLevel changes nothing.
            if (disableOnBelow && amount < 0 && tracker.High < minHighLevel)
            {
                target.SetActive(invert ? true : false);
            }
        }
    }
}
