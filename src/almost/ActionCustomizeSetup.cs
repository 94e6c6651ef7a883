/*
 * Switches a setup object between options mode and basic mode. enterSetupMode picks the direction
 * and the label, and the action shows only while the setup is in the other mode.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenuAttribute(menuName = "InteractActions/CustomizeSetup")]
    public class ActionCustomizeSetup : ActionBO
    {
        public bool enterSetupMode;

        private SetupObject setup;

        public override string actionMessage
        {
            get => enterSetupMode ? "Advanced Options" : "Back to basics";
        }

        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (bo is SetupObject)
            {
                if ((bo as SetupObject).Data == null)
                    return false;
                
                // Stored for StartAction, which applies the mode to the setup last checked here.
                setup = (bo as SetupObject);
            
                // Example: with enterSetupMode true and OptionsMode false, the action is offered.
                if (enterSetupMode != setup.OptionsMode) 
                    return true;
            }
            return false;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            if (setup != null) setup.OptionsMode = enterSetupMode;
        }
    }
}
