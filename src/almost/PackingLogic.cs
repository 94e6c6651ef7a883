/*
 * Crafting logic for packing joints into a pack, which coordinates its ICraftStep components and
 * the clipboard instructions. The steps are gathered at Start from this object and its children.
 * Index 0 receives joint selections and index 1 packaging selections, and OnStartOver clears the
 * packing state for the next pack.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;

using System.Linq;
using DG.Tweening;

using Opsive.UltimateCharacterController.Inventory;
using System;

namespace almost
{
    public class PackingLogic : CraftingLogic
    {
        public List<InventoryItem> packedJoints = new List<InventoryItem>();
        public ICraftStep[] craftSteps;

        // instantiated objects
        public InventoryItem packs;
        public InventoryItem joints;       // joints ready for craft
        public JointPack jointPack;   // pack instance


        // computed
        public List<JointPack> jointPacks => table == null ? new List<JointPack>() : table.attachedObjects.OfType<JointPack>().ToList();
        /// <summary>
        /// Zero when no packaging is selected.
        /// </summary>
        public int packCapacity => packs?.Item == null ? 0 : (packs.Item as ShopItem).GetRealValue(Value.Type.Capacity);

        protected override void Start()
        {
            base.Start();

            craftSteps = gameObject.GetComponentsInChildren<ICraftStep>();
            foreach (var step in craftSteps)
            {
                step.Setup(this);
            }
        }

        public override void EnableColliders(bool isEnable)
        {
            base.EnableColliders(isEnable);
            // When colliders come back on with a joint item whose quantity is below 1, the joint
            // step is told to deselect.
            if (isEnable && joints != null && joints.Item != null && joints.quantity < 1)
            {
                craftSteps[0].OnItemSelected(null);
            }
        }

        public override void UseInventoryItem(InventoryItem item)
        {
            base.UseInventoryItem(item);

            if (item.Item is JointItem)
            {
                craftSteps[0].OnItemSelected(item);
                
            }
            if (item.Item is PackagingItem )
            {
                if (packs == null || item.Item != packs.Item)
                {
                    // Picking packaging with a different ItemLevel than the selected joints clears
                    // the joint selection before the packaging step receives the new item.
                    if(joints!=null && joints.Item != null && (joints.Item as ShopItem).GetRealValue(Value.Type.ItemLevel)!= (item.Item as ShopItem).GetRealValue(Value.Type.ItemLevel))
                    {
                        craftSteps[0].OnItemSelected(null);
                    }
                    craftSteps[1].OnItemSelected(item);
                }


            }
            // update stuff
            UpdateInstructions();
        }

        public override void UpdateInstructions()
        {
            base.UpdateInstructions();

            // Checks run in order, so the first missing piece wins: packaging, then joints, then
            // filling to packCapacity, then closing, then moving the pack away.
            if(packs == null || packs.Item == null || packs.Quantity < 1)
            {
                SetClipboardText("Select a joint pack");
            }
            else if (joints == null || joints.Item == null || joints.Quantity<1)
            {
                SetClipboardText("Select the joints");
            }
            else if (packedJoints.Count<packCapacity)
            {
                SetClipboardText("Put the " + joints.Item.ItemName + " in the pack");
            }
            else if (!jointPack.isDone)
            {
                SetClipboardText("Close the pack");
            }
            else
            {
                SetClipboardText("Move the pack aside");
            }
            
        }

        public override void OnCancel()
        {
            if (craftSteps != null)
            {
                // Steps cancel before the base logic cancels.
                foreach (var s in craftSteps) s.OnCancel();
            }
            base.OnCancel();
        }

        public void OnStartOver()
        {
            packedJoints = new List<InventoryItem>();
            jointPack = null;
            // Packaging stays selected only while units remain.
            if (packs.Quantity < 1)
            {
                packs = null;
            }
            // Each step's OnStart runs before the instructions refresh.
            foreach (var s in craftSteps) s.OnStart();
            UpdateInstructions();
        }
    }
}
