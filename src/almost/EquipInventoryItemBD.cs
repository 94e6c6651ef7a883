/*
 * Behavior Designer action that runs the character's EquipInventoryItem ability for the item held
 * in a shared variable and waits for it to end. It returns Running while the ability is active and
 * Success afterwards. It returns Failure only when the character has no such ability.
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
    [TaskDescription("Equips InventoryItem")]
    public class EquipInventoryItemBD : Action
    {
        public SharedInventoryItem inventoryItem;
        public bool instantEquip;

        private Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion locomotion;
        private EquipInventoryItem equipAbility;

        bool startedEquip;

        public override void OnStart()
        {
            base.OnStart();
            if (locomotion == null)
            {
                locomotion = gameObject.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
                // The lookup happens once per task instance, so a missing ability stays null and
                // every later run fails.
                equipAbility = locomotion.GetAbility<EquipInventoryItem>();
            }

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
            // task waits for that run to end and then reports Success.
            if (!startedEquip && !equipAbility.IsActive)
            {
                startedEquip = true;
                equipAbility.StartAbility(inventoryItem.Value, instantEquip);
                return TaskStatus.Running;
            }

            if (equipAbility.IsActive)
                return TaskStatus.Running;
            else
                return TaskStatus.Success;
            
        }

        /// <summary>
        /// This matches the reset done in OnStart, so a reset task starts the equip again on its
        /// next run.
        /// </summary>
        public override void OnReset()
        {
            startedEquip = false;
        }

    }
}
