/*
 * Handles the end of joint packing. A pack reported ready on the parent object is dragged by the
 * player, and reaching storage or cancelling the drag drops it. One second after the drop, the
 * pack is recorded on the table as a finished item with a quality from its joints' THC. Then the
 * global OnJointPacked event fires and the packing logic starts over. Finished packs on the table
 * can be picked up into the shop inventory.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using Deform;
using Rewired;


namespace almost
{
    public class PackStep3 : DragStep, ICraftStep, IInteractableTarget, IInteractableMessage
    {
        public virtual CraftingLogic logic { get; set; }
        public PackingLogic mLogic => logic as PackingLogic;
        /// <summary>
        /// Finished when there is no logic or table, or when the table is no longer in use.
        /// </summary>
        public virtual bool IsFinished => logic == null || logic.table == null || logic.table.isInUse == false;

        public Transform packTarget;        // target table
        public MerchObject packObject;

        public void Setup(CraftingLogic cLogic)
        {
            logic = cLogic;
        }

        public void OnStart()
        {
        }

        public void OnCancel()
        {
            StopDrag(true);
        }

        public void OnItemSelected(InventoryItem item)
        {
        }

        public bool CanInteract(GameObject character)
        {
            if(logic == null)
            {
                return false;
            }
            return !IsFinished && mLogic.jointPacks != null && mLogic.jointPacks.Count > 0 && isDragging == false;
        }

        public void Interact(GameObject character)
        {
            PickupPacks();
        }

        public string AbilityMessage()
        {
            return "Pickup";
        }

        /// <summary>
        /// OnPackReady is listened for on the parent object and OnReachedStorage on this one.
        /// OnDisable unregisters the same pairs.
        /// </summary>
        public void OnEnable()
        {
            // register events
            EventHandler.RegisterEvent<JointPack>(transform.parent.gameObject, "OnPackReady", OnPackReady);
            EventHandler.RegisterEvent<GameObject>(gameObject, "OnReachedStorage", OnReachedStorage);
        }

        public void OnDisable()
        {
            EventHandler.UnregisterEvent<JointPack>(transform.parent.gameObject, "OnPackReady", OnPackReady);
            EventHandler.UnregisterEvent<GameObject>(gameObject, "OnReachedStorage", OnReachedStorage);
        }

        void OnPackReady(JointPack pack)
        {
            logic.UpdateInstructions();
            dragTransform = pack.transform;
            StartDrag();
        }

        /// <summary>
        /// Ignores storage arrivals of any object other than the current pack.
        /// </summary>
        public void OnReachedStorage(GameObject gameObject)
        {
            if(mLogic!=null && mLogic.jointPack!= null && mLogic.jointPack.gameObject == gameObject)
            {
                DropPack();
            }
        }

        public void DropPack()
        {
            if(isDragging)
            {
               StopDrag(false);
            }
            dragTransform = null;
            var mc = mLogic.jointPack.GetComponent<MovableCarry>();  
            mc.DropWithPhysics(false);

            
            logic.SetClipboardText("fucking aced it!");

            // The pack is kept in a local before mLogic.jointPack is cleared, so the delayed save
            // still gets it.
            var p = mLogic.jointPack;

            SchedulerBase.Schedule(1f, () => { SavePackData(p); });

            mLogic.jointPack = null;  
        }

        void SavePackData(JointPack pack)
        {
            var mc = pack.GetComponent<MovableCarry>();
            mc.CancelPhysics(0f);
            var packMakesItem = mLogic.packs.Item as PackagingItem;
            var quality = packMakesItem.makesItem;

            // add our joints to the pack
            float packTHC = 0;
            // Averages THC weighted by each joint's quality: THC 20 at quality 1 and THC 10 at
            // quality 0.5 give (20 + 5) / 2 = 12.5.
            foreach(var jointDataItem in mLogic.packedJoints)
            {
                packTHC += (jointDataItem.Item as JointItem).THC * jointDataItem.quality;
            }
            packTHC /= mLogic.packedJoints.Count;

            float packQuality = 1;
            var baseTHC = quality.GetRealValue(Value.Type.THC);

            // Quality falls below 1 only when the average is under the produced item's base THC.
            // For example, 12.5 against 25 gives 0.5, while higher averages keep 1.
            if (packTHC < baseTHC) packQuality = packTHC / baseTHC;

            pack.parentBO = mLogic.table;
            pack.transform.parent = mLogic.table.transform;

            var data = new SpotData(){
                Item = quality,
                quality = packQuality,
                position = pack.transform.localPosition,
                rotation = pack.transform.localRotation
            };
            

            pack.itemData = data;
            pack.isDone = true;

            mLogic.table.OnChildAttached(pack);
            EventHandler.ExecuteEvent<JointPack>("OnJointPacked", pack);
            
            mLogic.OnStartOver();
        }

        /// <summary>
        /// jointPacks is a fresh list on each access, so detaching and destroying packs here
        /// doesn't disturb the loop. Unfinished packs stay on the table.
        /// </summary>
        public void PickupPacks()
        {
            if(isDragging) return;

            foreach(var p in mLogic.jointPacks)
            {
                if(p == null) continue;
                if(p.isDone)
                {
                    mLogic.table.shop.shopInventory.Add(p.Data.Item, p.Data.Quality);
                    mLogic.table.OnChildDetached(p);
                    Destroy(p.gameObject);
                }
            }
         }
        /// <summary>
        /// A cancelled drag slides the pack back to packTarget over 0.3 s and then drops it there.
        /// </summary>
        public override void OnCancelDrag()
        {
            base.OnCancelDrag();
            if (dragTransform != null)
            {
                dragTransform.DOMove(packTarget.transform.position, 0.3f).OnComplete(() =>
                {
                    DropPack();
                });
            }
        }

    }
}
