/*
 * Two trigger relays for the grinder step. ShakeTrigger reports when a collider carrying a Grinder
 * enters or leaves the paper zone, and ShakeTargetTrigger does the same for the target zone. Each
 * passes true on enter and false on exit.
 */
using UnityEngine;
using Opsive.Shared.Inventory;
using Opsive.Shared.Utility;
using Opsive.UltimateCharacterController.Character.Abilities;
using DarkTonic.MasterAudio;
using Opsive.Shared.Game;

namespace almost
{
    public class ShakeTrigger : MonoBehaviour //VERY DEPENDENCY HEAVY ON GRINDER!
    {
        public GrinderStep step;

        private void OnTriggerEnter(Collider other)
        {
            // Colliders without a Grinder component are ignored.
            var grinder = other.GetComponent<Grinder>();
            if (grinder != null)
                step.OnReachedPaper(true);
        }

        private void OnTriggerExit(Collider other)
        {
            var grinder = other.GetComponent<Grinder>();
            if (grinder != null)
                step.OnReachedPaper(false);
        }

    }

    /// <summary>
    /// Same pattern as ShakeTrigger, but it calls OnReachedTarget.
    /// </summary>
    public class ShakeTargetTrigger : MonoBehaviour //VERY DEPENDENCY HEAVY ON GRINDER!
    {
        public GrinderStep step;

        private void OnTriggerEnter(Collider other)
        {
            var grinder = other.GetComponent<Grinder>();
            if (grinder != null)
                step.OnReachedTarget(true);
        }

        private void OnTriggerExit(Collider other)
        {
            var grinder = other.GetComponent<Grinder>();
            if (grinder != null)
                step.OnReachedTarget(false);
        }
    }
}
