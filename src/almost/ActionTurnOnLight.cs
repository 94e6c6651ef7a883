/*
 * Interaction asset that switches a light object between on and off. Its availability check only
 * records the light and defers to the base check, while the start step casts the target again and
 * ignores anything that is not a LightObject.
 */
using almost;
using DG.Tweening;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/TurnOnLight")]
    public class ActionTurnOnLight : ActionBO
    {
        LightObject light;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            // Caches the cast of the checked object; a non-light leaves it null.
            light = bo as LightObject;
            return base.IsAvailable(player, bo);
        }

        public override string actionMessage
        {
            get
            {
                return "TURN ON/OFF";
            }
        }

        public override void StartAction(GameObject player, BO bo)
        {
            light = bo as LightObject;
            if (light != null)
            {
                // Passes the inverse of the current state, so each use toggles the light.
                light.TurnLightOn(!light.IsOn);
            }
        }
    }
}
