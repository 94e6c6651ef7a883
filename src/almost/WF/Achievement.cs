/*
 * Holds a ScriptableObject list of achievements and the state of each one. Unlocked, hidden, title
 * and description are read from and written to VSS under keys built from the ID. Achieve stores
 * clamped progress and unlocks once the required amount is reached. Unlock sends
 * onUnlockAchievement, and also revealAchievement when revealID is set, through MessageDispatcher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using DG.Tweening;

namespace almost.WF
{
    [CreateAssetMenu(fileName = "AchievmentList", menuName = "WeedFactory/Achievements", order = 1)]
    public class AchievementList : ScriptableObject
    {
        public List<Achievement> achievements = new List<Achievement>();
    }

    [System.Serializable]
    public class Achievement
    {
        public string id;
        public string revealID;
        public AchievementManager.Type type;

        public Texture2D icon;
        [HideInInspector]
        public Texture2D _icon;

        public float required;
        public float current;

        public bool hidden = true;
        public bool IsUnlocked
        {
            get
            {
                // Every read goes to VSS under "AC_" plus the ID with a default of false, so
                // _unlocked only mirrors the last read or write.
                _unlocked = VSS.Get("AC_" + ID, false);
                return _unlocked;
            }
            set
            {
                _unlocked = value;
                VSS.Set("AC_" + ID, _unlocked);
            }
        }


        public bool IsHidden
        {
            get
            {
                // The serialized hidden value acts as the default and is then overwritten by the
                // stored one.
                hidden = VSS.Get("ACH_" + ID, hidden);
                return hidden;
            }
            set
            {
                hidden = value;
                VSS.Set("ACH_" + ID, hidden);
            }
        }

        public string ID
        {
            get { return id; }
        }

        public string Title
        {
            get
            {
                return VSS.Get("ACTitle_" + ID, type.ToString());
            }
            set
            {
                VSS.Set("ACTitle_" + ID, value);
            }
        }

        public string Description
        {
            get
            {
                // When nothing is stored, the fallback depends on IsUnlocked, so this also reads
                // VSS.
                return VSS.Get("ACDesc_" + ID, IsUnlocked ? "achieved" : "in progress");
            }
            set
            {
                VSS.Set("ACDesc_" + ID, value);
            }
        }

        /// <summary>
        /// Example: current 3 and required 4 give 0.75, and any current above required is capped at
        /// 1.
        /// </summary>
        public float Progress { get { return Mathf.Clamp(current / required, 0, 1); } }
        public Texture2D Icon
        {
            get
            {
                if (_icon == null)
                {
                    return icon;
                }
                else
                {
                    return icon;
                }
            }
        }

        private bool _unlocked;
        private bool isLoaded;

        public void Achieve(long current)
        {
            // The comparison below uses the unclamped argument. With required 10, passing 12
            // stores 10 and unlocks, while passing 7 stores 7 and calls Increment.
            this.current = Mathf.Clamp(current, 0, required);

            if (required <= current)
            {
                Unlock();
            }
            else
            {
                Increment();
            }
        }

        public void Unlock()
        {
            IsUnlocked = true;

            MessageDispatcher.SendMessage(this, "onUnlockAchievement", this, 0.5f);

            if (!string.IsNullOrEmpty(revealID))
            {
                MessageDispatcher.SendMessage(this, "revealAchievement", revealID, 0);
            }
        }

        void Increment()
        {

        }

        public void Reveal()
        {

        }
    }
}
