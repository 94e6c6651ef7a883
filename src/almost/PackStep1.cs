/*
 * First packing step: it lays out joints from the chosen inventory stack on the table and lets the
 * player drag them one at a time into the current JointPack. OnItemSelected stores the stack in
 * PackingLogic.joints and starts a coroutine that spawns the joints. Interact takes one joint from
 * the stack and starts a drag. An "OnJointEnter" event for that joint finishes the drag, recording
 * the joint in packedJoints and tweening it into its slot, while a cancel flies it back and
 * returns it to the stack. Filling packedJoints to capacity raises "OnJointsReady" on the logic
 * object.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class PackStep1 : DragStep, ICraftStep, IInteractableTarget, IInteractableMessage
    {
        public GameObject jointSpawnTarget;
        public GameObject jointFlyToTarget;
        public int maxJoints;
        public List<GameObject> spawnedJoints = new List<GameObject>();
        public Category jointCat;
        public virtual CraftingLogic logic { get; set; }

        public PackingLogic mLogic => logic as PackingLogic;

        public virtual bool IsFinished { get => logic == null || logic.table == null || !logic.table.isInUse; }

        public void OnItemSelected(InventoryItem inventoryItem)
        {
            mLogic.joints = inventoryItem;
            OnStart();
        }

        public void Setup(CraftingLogic cLogic)
        {
            logic = cLogic;
        }

        public void OnStart()
        {
            StartCoroutine("InstantiateJoints");
        }

        public void OnCancel()
        {
            StopDrag(true);
        }

        public bool CanInteract(GameObject character)
        {
            if(logic == null)
            {
                return false;
            }
            // Only one joint can be held at a time, and no more can be grabbed once packedJoints
            // reaches the pack's capacity.
            return !IsFinished && dragTransform == null && mLogic.packedJoints.Count < mLogic.packCapacity;
        }

        public void Interact(GameObject character)
        {
            if (mLogic.joints != null && mLogic.joints.Quantity > 0)
            {
                mLogic.joints.Quantity -= 1;
                // Takes the most recently spawned joint off the table list; this relies on the
                // list holding at least one joint while Quantity is positive.
                GameObject j = spawnedJoints[spawnedJoints.Count-1];
                spawnedJoints.Remove(j);
                dragTransform = j.transform;
                dragTransform.GetComponent<MovableCarry>().CancelPhysics(0.0f);

                StartDrag();

                logic.SetClipboardText("Drag the "+mLogic.joints.Item.ItemName+" to its package");
            }
            else
            {
                // With no joints left, it opens the HUD inventory on the joint category for the
                // table, narrowed by Filter.
                Singleton<UI>.Instance.HudInventory.Show(character, jointCat, logic.table.gameObject, Filter);
                if (mLogic.joints != null && mLogic.joints.Item != null)
                {
                    logic.SetClipboardText("You're out of "+mLogic.joints.Item.ItemName+"s");
                }
                else
                {
                    logic.SetClipboardText("You're out of shit");
                }
            }
        }

        public List<InventoryItem> Filter(List<InventoryItem> inventory)
        {
            // When a pack is chosen, only joint items whose ItemLevel equals the pack's are
            // offered, so a level-2 pack lists only level-2 joints; otherwise every JointItem is
            // listed.
            if (mLogic.packs != null && mLogic.packs.Item != null)
            {
                return inventory.FindAll(x => x.Item is JointItem && (x.Item as ShopItem).GetRealValue(Value.Type.ItemLevel) == (mLogic.packs.Item as ShopItem).GetRealValue(Value.Type.ItemLevel));
            }
            return inventory.FindAll(x => x.Item is JointItem);
        }
        public string AbilityMessage()
        {
            if (mLogic.joints != null && mLogic.joints.Quantity > 0)
            {
                return "Grab a " + mLogic.joints.Item.ItemName;
            }
            return "Get more joints";
        }

        private void OnEnable()
        {
            EventHandler.RegisterEvent<GameObject>(gameObject, "OnJointEnter", OnJointEnter);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<GameObject>(gameObject, "OnJointEnter", OnJointEnter);
        }

        void OnJointEnter(GameObject obj)
        {
            if(dragTransform != null && obj == dragTransform.gameObject)
            {
                StopDrag(false);
            }
        }

        IEnumerator InstantiateJoints()
        {
            foreach (GameObject j in spawnedJoints)
            {
                Destroy(j);
            }
            spawnedJoints = new List<GameObject>();
            // Destroy takes effect at the end of the frame, so waiting here clears the old joints
            // before new ones spawn.
            yield return new WaitForEndOfFrame();
            if (mLogic.joints == null)
            {
                yield break;
            }

            int pCap = mLogic.packCapacity;
            if(pCap == 0)
            {
                pCap = maxJoints;
            }

            // A capacity of 0 falls back to maxJoints, and the count is the smaller of stock and
            // capacity: with 7 joints in stock and a capacity of 5, five are laid out.
            int jointCount = mLogic.joints.Quantity >= pCap ? pCap : mLogic.joints.Quantity;
            for (int i = 0; i < jointCount; i++)
            {
                // Each joint is placed at the fly-to point with up to 0.01 units of random offset,
                // parented under the spawn target, and has its Interactable removed.
                GameObject j = Instantiate(mLogic.joints.Item.Prefab, jointFlyToTarget.transform.position + UnityEngine.Random.insideUnitSphere * 0.01f, Quaternion.identity, jointSpawnTarget.transform);
                spawnedJoints.Add(j);
                j.GetComponent<MovableCarry>().DropWithPhysics(false);
                j.GetComponent<MovableCarry>().CancelPhysics(1);
                Destroy(j.GetComponent<Interactable>());
                MasterAudio.PlaySound3DAtTransform("putOnTable", this.transform);
                yield return new WaitForSeconds(0.35f);
            }
        }

        public void ClearSelection()
        {
            foreach (GameObject j in spawnedJoints)
            {
                Destroy(j);
            }
            spawnedJoints.Clear();
            mLogic.joints = null;
        }

        public override void OnFinishedDrag()
        {
            base.OnFinishedDrag();
            mLogic.packedJoints.Add(new InventoryItem()
            {
                Item = mLogic.joints.Item,
                SimpleQuality = mLogic.joints.SimpleQuality,
                Quantity = 1
            });

            // The transform is cached and the field cleared first, so the tween callback keeps its
            // reference and CanInteract allows a new grab at once.
            Transform dt = dragTransform;
            dragTransform = null;
            // The slot index is the pack's joint count, read before the new joint is added below,
            // so the first joint goes to jointTargets[0] and the second to jointTargets[1].
            dt.DORotate(mLogic.jointPack.jointTargets[mLogic.jointPack.joints.Count].rotation.eulerAngles, 0.5f);
            dt.DOMove(mLogic.jointPack.jointTargets[mLogic.jointPack.joints.Count].position, 0.7f).OnComplete(() => {

                dt.parent = mLogic.jointPack.transform;
            });
            
            mLogic.jointPack.joints.Add(dt.gameObject);
            if (mLogic.joints != null && mLogic.joints.quantity < 1)
            {
                mLogic.joints = null;
            }
            if (mLogic.packedJoints.Count >= mLogic.packCapacity)
            {
                EventHandler.ExecuteEvent(mLogic.gameObject, "OnJointsReady");
            }
        }

        public override void OnCancelDrag()
        {
            base.OnCancelDrag();

            // The returning joint rejoins spawnedJoints and the stack only when the 0.3 s tween
            // ends.
            Transform dt = dragTransform;
            dt.DOMove(jointFlyToTarget.transform.position, 0.3f).OnComplete(()=> {
                spawnedJoints.Add(dt.gameObject);
                dt.GetComponent<MovableCarry>().DropWithPhysics(false);
                dt.GetComponent<MovableCarry>().CancelPhysics(0.5f);
                mLogic.joints.Quantity += 1;
            });
            isDragging = false;
            dragTransform = null;
        }
    }
}
