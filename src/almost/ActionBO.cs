/*
 * Adapts the GameObject-based action interface to objects that carry a BO component. Subclasses
 * override the BO overloads of IsAvailable and StartAction, and this class resolves the BO and
 * checks its picked-up state first.
 */
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.Shared.Game;

namespace almost
{
    public class ActionBO : ActionBase
    {
        /// <summary>
        /// The action fits only objects whose IsPickedUp equals this flag: false targets objects
        /// not picked up, true targets picked-up ones.
        /// </summary>
        public bool pickedUpOnly;

        protected BO GetBO(GameObject go)
        {
            return go.GetCachedComponent<BO>();
        }

        public override bool IsAvailable(GameObject player, GameObject target)
        {
            // The result is ignored. The call only refreshes the cached player and m_Locomotion
            // that subclasses such as ActionConsume read.
            base.IsAvailable(player, target);
            if (target == null) return false;
            var b = GetBO(target);
            return b != null && b.IsPickedUp == pickedUpOnly && IsAvailable(player, b);
        }

        public override void StartAction(GameObject player, GameObject target)
        {
            // Availability is checked here and again inside base.StartAction before OnStartAction
            // fires.
            if (!IsAvailable(player, target)) return;
            base.StartAction(player, target);
            StartAction(player, GetBO(target));
            // With stopInteract set, OnInteract is raised for the player with a null target after
            // the BO action runs.
            if(stopInteract) EventHandler.ExecuteEvent<GameObject, GameObject>("OnInteract", player, null);
        }
        
        public virtual bool IsAvailable(GameObject player, BO bo)
        {
            return true;
        }
        public virtual void StartAction(GameObject player, BO bo)
        {
        }
    }
}
