/*
 * Base asset for interaction actions. It holds display settings such as name, icon, click sound
 * and input type, plus the player tracking and event plumbing that subclasses share. IsAvailable
 * caches the player's UltimateCharacterLocomotion in m_Locomotion whenever the player changes, and
 * it always returns false itself, so subclasses decide availability. StartAction re-checks
 * availability through the virtual IsAvailable and raises OnStartAction on the player.
 */
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using DarkTonic.MasterAudio;

namespace almost
{
    public class ActionBase : ScriptableObject
    {
        public enum ActionType
        {
            Press,
            Hold,
            Release
        }

        public enum Align
        {
            Left,
            Right
        }

        public string actionName;
        public string action;
        
        public bool requiresRefresh = true;
        public bool axis;
        public ActionType actionType = ActionType.Press;
        public string clickSound = "actionClick";
        public Sprite actionIcon;
        public bool tempFade = false;
        public bool hideActions = false;

        public bool stopInteract = false;

        public float holdSpeed = -1f;

        public Align align = Align.Right;
        
        /// <summary>
        /// Example: a Hold action named Smoke reads Smoke, three spaces and a green [HOLD] tag in
        /// rich text. A Press action returns the bare name.
        /// </summary>
        public virtual string actionMessage
        {
            get
            {
                switch (actionType)
                {
                    case ActionType.Hold: return actionName + ColorString("#70FF8EFF", "   [HOLD]");
                    case ActionType.Release: return actionName + ColorString("#70FF8EFF", "   [RELEASE]");
                    default: return actionName;
                }
            }
        }
        
        private GameObject m_Player;
        protected UltimateCharacterLocomotion m_Locomotion;

        public virtual bool IsAvailable(GameObject player, GameObject target)
        {
            // The lookup also repeats while no locomotion has been found, so a player without one
            // is searched on every call.
            if (player != m_Player || m_Locomotion == null)
            {
                m_Player = player;
                if (player != null) 
                    m_Locomotion = player.GetCachedComponent<UltimateCharacterLocomotion>();
            }
            
            return false;
        }
        
        public virtual void StartAction(GameObject player, GameObject target)
        {
            // This virtual call reaches the subclass override, so a subclass that calls base gets
            // its own check run again.
            if (!IsAvailable(player, target)) return;

            if (player != null) EventHandler.ExecuteEvent(player, "OnStartAction");
        }

        public virtual void StopAction(GameObject player, GameObject target) { }

        public void CancelInteraction(GameObject target)
        {
            // The cancel event is raised on the target object, not on the player.
            EventHandler.ExecuteEvent(target, "OnInterractCancel");
        }

        // HELPER FUNCTION FOR BEAUTIFUL COLORS!
        private string ColorString(string color, string price)
        {
            // Wraps the text in a rich-text color tag, for example <color=#70FF8EFF>
            // [HOLD]</color>.
            return "<color=" + (color) + ">" + price +
                   "</color>";
        }
    }
}
