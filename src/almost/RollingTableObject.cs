/*
 * The usable table object that hosts RollingLogic. It forwards UseInventoryItem events sent to its
 * GameObject to the logic, keeps Data.attachedItems in step with attached and detached children,
 * and tells the grinder step when a Grinder is placed or picked up. While the table is in use it
 * enables the logic's colliders, and when use stops it cancels every step.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.StateSystem;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character;
using DarkTonic.MasterAudio;

namespace almost
{
    public class RollingTableObject : UsableBaseObject<DecoData>
    {
        public RollingLogic logic;

        public override bool freeLook
        {
            get { return true; }
        }

        public GameObject Character
        {
            get { return character; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Registered in OnEnable and removed in OnDisable, so a disabled table ignores item
            // use.
            EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        #region BO

        public override void OnChildAttached(BO childBO)
        {
            base.OnChildAttached(childBO);
            // The Contains check keeps the same item data from being listed twice.
            if (childBO != null && Data != null && !Data.attachedItems.Contains(childBO.itemData)) 
            {
                Data.attachedItems.Add(childBO.itemData);
            }

            if(childBO is Grinder)
                logic.gStep.AnimateGrinder(childBO as Grinder);
        }

        public override void OnChildDetached(BO childBO)
        {
            if (childBO != null && Data != null && Data.attachedItems.Contains(childBO.itemData)) 
            {
                Data.attachedItems.Remove(childBO.itemData);
            }

            if (childBO is Grinder)
                logic.gStep.OnGrinderPickedUp();

            base.OnChildDetached(childBO);
        }

        #endregion

        #region Overrides

        public override bool CanInteract(GameObject character)
        {
            if (!base.CanInteract(character))
                return false;
            return true;
        }

        public override void Interact(GameObject character)
        {
            base.Interact(character);
        }

        public override void OnKeepUsing(GameObject character, bool isInteracting)
        {
            base.OnKeepUsing(character, isInteracting);
            // Colliders follow isInteracting, and leaving the table calls OnCancel so any drag in
            // progress is stopped.
            logic.EnableColliders(isInteracting);
            if(!isInteracting)
                logic.OnCancel();
        }

        #endregion

        private void UseInventoryItem(InventoryItem item)
        {
            logic.UseInventoryItem(item);
        }
    }
}
