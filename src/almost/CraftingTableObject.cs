/*
 * Usable table that passes its use session to a CraftingLogic and keeps a list of the items
 * attached to it in its data. While enabled it listens on its own object for "UseInventoryItem"
 * and forwards each item to the logic. When use starts, OnKeepUsing points the logic at this table
 * and enables its colliders. When use ends, it disables them and calls the logic's OnCancel.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class CraftingTableObject : UsableBaseObject<DecoData>
    {
        public override bool freeLook => true;


        public CraftingLogic logic;

        protected override void OnEnable()
        {
            base.OnEnable();
            EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        public override bool CanInteract(GameObject character)
        {
            if (!base.CanInteract(character))
            {
                return false;
            }

            return true;
        }

        public override void Interact(GameObject character)
        {
            base.Interact(character);
        }

        public override void OnKeepUsing(GameObject character, bool isInteracting)
        {
            base.OnKeepUsing(character, isInteracting);
            if (isInteracting)
            {
                // Assigned before EnableColliders so that anything it triggers, such as
                // UpdateInstructions, already sees this table.
                logic.table = this;
            }
            logic.EnableColliders(isInteracting);
            if (!isInteracting)
            {
                logic.OnCancel();
            }
        }

        public override void OnChildAttached(BO childBO)
        {
            base.OnChildAttached(childBO);
            // Duplicates are ignored, so each attached item's data appears in the list only once.
            if(Data.attachedItems.Contains(childBO.itemData))
                return;

            Data.attachedItems.Add(childBO.itemData);
        }

        public override void OnChildDetached(BO childBO)
        {
            // A null child still reaches the base detach call; only the list update is skipped.
            if(childBO != null)
            {
                if (Data.attachedItems.Contains(childBO.itemData))
                {
                    Data.attachedItems.Remove(childBO.itemData);
                }
            }
            base.OnChildDetached(childBO);
        }

        void UseInventoryItem(InventoryItem item)
        {
            logic.UseInventoryItem(item);
        }
    }
}
