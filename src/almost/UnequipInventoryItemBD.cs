/*
 * Behavior Designer action that runs the character's UnequipInventoryItem ability and waits until
 * it is no longer active. Unlike the equip task, it fetches locomotion and the ability again on
 * every start instead of caching them.
 */
namespace almost
{
    using BehaviorDesigner.Runtime.Tasks;
    using Opsive.Shared.Game;
    using Opsive.Shared.Utility;
    using Opsive.UltimateCharacterController.Character.Abilities;
    using Opsive.UltimateCharacterController.Items;

    using UnityEngine;

    [TaskCategory("Custom UCC")]
    [TaskIcon("Assets/Behavior Designer/Integrations/UltimateCharacterController/Editor/Icon.png")]
    [TaskDescription("Unequips InventoryItem")]
    public class UnequipInventoryItemBD : Action
    {
        public bool instantUnequip;
        private Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion locomotion;
        private UnequipInventoryItem equipAbility;

        bool startedEquip;

        public override void OnStart()
        {
            base.OnStart();
            // This lookup runs on every start, so a changed ability set on the character is picked
            // up on the next run.
            locomotion = gameObject.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
            equipAbility = locomotion.GetAbility<UnequipInventoryItem>();
            

            startedEquip = false;

        }

        public override TaskStatus OnUpdate()
        {
            if (equipAbility == null)
            {
                Debug.LogError("Equip ability doesn't exist on " + gameObject.name);
                return TaskStatus.Failure;
            }
            // If the ability is already active when the task begins, it is not started again. The
            // task waits for that run to end and then succeeds.
            if (!startedEquip && !equipAbility.IsActive)
            {
                startedEquip = true;
                // The same flag fills both of the first two parameters, and the last two are fixed
                // at false and null.
                equipAbility.StartAbility(instantUnequip, instantUnequip, false, null);
                return TaskStatus.Running;
            }

            if (equipAbility.IsActive)
                return TaskStatus.Running;
            else
                return TaskStatus.Success;
            
        }

        public override void OnReset()
        {
            // This matches the reset in OnStart, so the next run issues a fresh unequip.
            startedEquip = false;
        }

    }
}
