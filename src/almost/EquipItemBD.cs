/*
 * Forces an item type into a slot, or out of it, through the target character's ForceEquip
 * abilities and finishes within one tick. The target, its locomotion and its ability array are
 * cached between runs and refreshed only when the target changes.
 */
namespace almost
{
    using BehaviorDesigner.Runtime;
    using BehaviorDesigner.Runtime.Tasks;
    using BehaviorDesigner.Runtime.Tasks.UltimateCharacterController;
    using Opsive.Shared.Game;
    using Opsive.Shared.Utility;
    using Opsive.UltimateCharacterController.Character.Abilities;
    using Opsive.UltimateCharacterController.Character.Abilities.Items;
    using Opsive.UltimateCharacterController.Items;
    using Opsive.UltimateCharacterController.Utility;
    using UnityEngine;

    [TaskCategory("Custom UCC")]
    [TaskIcon("Assets/Behavior Designer/Integrations/UltimateCharacterController/Editor/Icon.png")]
    [TaskDescription("Equips/Unequips Item")]
    public class EquipItemBD : Action
    {
        public SharedGameObject m_TargetGameObject;

        public SharedItemType itemType;
        public int slotID;
        public bool isEquip;
        /// <summary>
        /// When set, the first ability tried decides Success whatever its own result, so no later
        /// ability is called.
        /// </summary>
        public bool alwaysReturnSuccess;

        private Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion locomotion;
        private Opsive.UltimateCharacterController.Character.Abilities.Items.ForceEquip[] abilities;

        private GameObject m_PrevTarget;



        public override void OnStart()
        {
            base.OnStart();

            var currentGameObject = GetDefaultGameObject(m_TargetGameObject.Value);
            // Locomotion and abilities are fetched again only when the resolved target differs
            // from the last one or no locomotion is cached yet.
            if (m_PrevTarget != currentGameObject || locomotion == null)
            {
                m_PrevTarget = currentGameObject;
                locomotion = currentGameObject.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
                if (locomotion != null)
                    abilities = locomotion.GetAbilities<Opsive.UltimateCharacterController.Character.Abilities.Items.ForceEquip>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            // A temporary Item is built from itemType.Value, cast to both the definition and the
            // identifier types, and tagged with slotID. The same instance is passed to every
            // ability.
            var item = new Opsive.UltimateCharacterController.Items.Item()
            {
                ItemDefinition = (Opsive.Shared.Inventory.ItemDefinitionBase)itemType.Value,
                ItemIdentifier = (Opsive.Shared.Inventory.IItemIdentifier)itemType.Value,
                SlotID = slotID
            };
            // Abilities are tried in order, and the first success ends the task. Example: with two
            // abilities where the first fails and the second succeeds, the result is Success on
            // the second. With no abilities, or all of them failing, the result is Failure.
            foreach (var a in abilities)
            {
                bool success = false;
                if (isEquip)
                    success = a.ForceEquipItem(item);
                else
                    success =  a.ForceUnequipItem(item, false);

                if (success || alwaysReturnSuccess)
                    return TaskStatus.Success;
            }


            return TaskStatus.Failure;
        }

        public override void OnReset()
        {
        }
    }
}
