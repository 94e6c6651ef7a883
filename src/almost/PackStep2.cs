/*
 * Second packing step: it spawns a JointPack from the selected pack stack and then folds it once
 * all the joints are in. Choosing a pack adds one back to the previous pack stack and destroys the
 * old pack object. InstantiatePack then takes one pack from the new stack, tweens it into place,
 * resets packedJoints and reopens the joint trigger. When the parent raises "OnJointsReady", the
 * trigger closes and instructions refresh. Each Interact then folds flaps, and once the pack is
 * done it raises "OnPackReady" with the pack.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Traits;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class PackStep2 : CraftStep, IInteractableTarget, IInteractableMessage
    {
        public Transform packSpawnPoint;
        public Transform packTarget;
        public GameObject jointTrigger;

        public override bool IsFinished { get => logic == null || logic.table == null || !logic.table.isInUse; }

        public PackingLogic mLogic => logic as PackingLogic;

        public bool instantFold;

        public override void OnItemSelected(InventoryItem inventoryItem)
        {
            if (mLogic.packs != null)
            {
                mLogic.packs.Quantity += 1;
            }
            if(mLogic.jointPack != null)
            {
                Destroy(mLogic.jointPack.gameObject);
            }

            mLogic.packs = inventoryItem;
            OnStart();
        }

        public override void OnStart()
        {
            InstantiatePack();
        }

        public bool CanInteract(GameObject character)
        {
            if (logic == null)
            {
                return false;
            }
            // Folding is allowed only when the pack exists and packedJoints exactly equals
            // capacity.
            return !IsFinished && mLogic.jointPack != null && mLogic.packedJoints.Count == mLogic.packCapacity;
        }

        public void Interact(GameObject character)
        {
            if(mLogic.jointPack.flapIndex <= mLogic.jointPack.flaps.Length){
                mLogic.jointPack.OnCLick(instantFold);
                logic.SetClipboardText("Now pack them up!");
            }
            // This is checked right after the click. With instantFold, isDone becomes true only a
            // second later, so the event fires on a later Interact.
            if (mLogic.jointPack.isDone)
            {
                EventHandler.ExecuteEvent(mLogic.gameObject, "OnPackReady", mLogic.jointPack);
            }
        }

        public string AbilityMessage()
        {
            if (mLogic.jointPack.isDone)
            {
                return "Move it";
            }
            return "Pack it up";
        }

        void OnEnable()
        {
            EventHandler.RegisterEvent(transform.parent.gameObject, "OnJointsReady", OnJointsReady);
        }

        void OnDisable()
        {
            EventHandler.UnregisterEvent(transform.parent.gameObject, "OnJointsReady", OnJointsReady);
        }

        private void OnJointsReady()
        {
            jointTrigger.SetActive(false);
            logic.UpdateInstructions();
        }

        public void InstantiatePack()
        {
            // Nothing spawns unless a pack item is in stock, which leaves the step with no new
            // pack.
            if (mLogic.packs != null && mLogic.packs.Item != null && mLogic.packs.Quantity > 0)
            {
                mLogic.packs.Quantity -= 1;
                mLogic.jointPack = Instantiate(mLogic.packs.Item.Prefab, packSpawnPoint.position, packSpawnPoint.rotation, transform).GetComponent<JointPack>();
                mLogic.jointPack.isDone = false;
                mLogic.jointPack.transform.DOMove(packTarget.position, 1.0f);
                mLogic.jointPack.SetupPackage(mLogic);
                mLogic.packedJoints = new List<InventoryItem>();
                jointTrigger.SetActive(true);
            }
        }
    }
}
