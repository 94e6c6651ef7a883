/*
 * Runs a packing machine. It loads a batch of packaging kits equal to its capacity plus enough
 * joints to fill them. A coroutine then takes jointsPerPack joints at a time, averages their THC
 * into a pack quality, and spawns the finished product, which slides to an output point and is
 * attached as a child. Items arrive through the "UseInventoryItem" event on this object; loading
 * kits sets the joint total, and before that a default of 15 applies. All state lives in
 * PackerData, which is written into the item payload before saving and read back on setup, where
 * joints caught mid-pack are returned.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Game;
using UnityEngine;
namespace almost
{
    [System.Serializable]
    public class PackerData
    {
        /// <summary>
        /// Loaded kits; its quantity is the number of packs still to be made.
        /// </summary>
        public InventoryItem packItem;
        public List<InventoryItem> joints = new List<InventoryItem>();
        /// <summary>
        /// Joints taken for the pack currently in progress, kept so they can be put back on reload.
        /// </summary>
        public List<InventoryItem> packedJoints = new List<InventoryItem>();
        public bool isWorking;

        /// <summary>
        /// Takes one joint from the first stack that has stock and returns a new single-count item
        /// with that stack's quality, or null when all stacks are empty. Emptied stacks stay in the
        /// list.
        /// </summary>
        public InventoryItem GetJoint()
        {
            var joint = joints.FirstOrDefault(x => x.Quantity > 0);
            if(joint != null)
            {
                joint.Quantity -= 1;
                return new InventoryItem(joint.Item, 1, joint.SimpleQuality);
            }
            return null;
        }

        public int JointCount
        {
            get
            {
                // Total joints waiting, summed over every stack; empty stacks add zero.
                int count = 0;
                for (int i = 0; i < joints.Count; i++)
                {
                    count += joints[i].quantity;
                }
                return count;
            }
        }
    }
    public class PackerObject : ProductionObject
    {
        public Transform finishedTarget;
        public Transform finishedDestination;
        public List<Transform> packTargets;
        public List<Transform> jointTargets;
        List<GameObject> packInstances = new List<GameObject>();
        List<GameObject> jointInstances = new List<GameObject>();
        /// <summary>
        /// Defaults used until a kit type is known: 3 joints per pack, 15 in total.
        /// </summary>
        int jointsPerPack = 3;
        int totalJoints = 15;
        public PackerData rData = new PackerData();
        int capacity;
        PlaySoundResult workSound;
        float speed;

        protected override void OnEnable()
        {
            base.OnEnable();
            Opsive.Shared.Events.EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            Opsive.Shared.Events.EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        protected override void OnSetup(ItemData data)
        {
            base.OnSetup(data);
            rData = data.GetPayload<PackerData>();
            if (rData == null) rData = new PackerData();
            // Capacity is the number of kits loaded per batch.
            capacity = data.GetItem<ShopItem>().GetRealValue(Value.Type.Capacity);
            // Converts to time per pack, with float division: Speed 30 at capacity 5 gives 6, so
            // each pack takes 6 seconds, split into waits of 2 for 3 joints.
            speed = (float)data.GetItem<ShopItem>().GetRealValue(Value.Type.Speed) / (float)capacity; 
            if (rData.packItem != null && rData.packItem.Item != null)
            {
                jointsPerPack = (rData.packItem.Item as ShopItem).GetRealValue(Value.Type.Capacity);
                totalJoints = jointsPerPack * capacity;
            }
            // Returned joints are restored before the models are built, so they are counted and
            // shown.
            RestoreJoints();
            InstantiatePacks();
            InstantiateJoints();

            progress = 0;
            // The saved working flag is cleared before StartWorking is called, so a machine saved
            // while running starts again from a clean state.
            if (IsWorking)
            {
                IsWorking = false;
                StartWorking();
            }
        }

        public override void OnPreSave()
        {
            base.OnPreSave();
            // The payload is written only here, so changes to rData reach the save through this
            // call.
            Data.SetPayload(rData);
        }

        void UseInventoryItem(InventoryItem item)
        {
            if (item.Item is PackagingItem)
            {
                AddPacks(item);
            }
            else if (item.Item is JointItem)
            {
                AddJoints(item);
            }
        }

        void AddPacks(InventoryItem item)
        {
            // Kits cannot be swapped while a run is in progress.
            if (IsWorking) return;
            // A null item unloads the current kits back into the shop inventory.
            if (item == null)
            {
                RemovePacks();
                return;
            }

            // Only a full batch is accepted: with capacity 5 and 7 kits, 5 are taken and 2 stay on
            // the item. Loading first returns any joints and old kits, because the new kit type
            // sets a new total, for example 4 per kit × 5 = 20.
            if (item.Quantity >= capacity)
            {
                RemoveJoints();
                RemovePacks();
                item.quantity -= capacity;
                rData.packItem = new InventoryItem() { Item = item.Item, SimpleQuality = item.SimpleQuality, quantity = capacity };
                jointsPerPack = (item.Item as ShopItem).GetRealValue(Value.Type.Capacity);
                totalJoints = jointsPerPack * capacity;
                InstantiatePacks();
            }
            else
            {
                Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowError", "You need " + capacity.ToString() + " packaging kits!");
            }
        }

        void InstantiatePacks()
        {
            if(rData != null && rData.packItem != null && rData.packItem.Item != null)
            {
                foreach (var instance in packInstances)
                {
                    if (instance != null) Destroy(instance);
                }
                packInstances.Clear();
                for (int i = 0; i < rData.packItem.quantity; i++)
                {
                    var instance = Instantiate(rData.packItem.Item.prefab, packTargets[i].position, packTargets[i].rotation, packTargets[i]);
                    Destroy(instance.GetComponent<Opsive.UltimateCharacterController.Traits.Interactable>());
                    packInstances.Add(instance);
                }
            }
        }
        void RemovePackInstance()
        {
            // Removes the most recently added pack model; at least one must exist.
            var pack = packInstances[packInstances.Count - 1];
            packInstances.Remove(pack);
            Destroy(pack);
        }
        void RemovePacks()
        {
            if (rData.packItem != null && rData.packItem.Item != null)
            {
                // Returns the loaded kits to the shop; rData.packItem itself is left set.
                shop.shopInventory.Add(rData.packItem.Item, rData.packItem.SimpleQuality, rData.packItem.quantity);
                foreach (var instance in packInstances)
                {
                    if (instance != null) Destroy(instance);
                }
                packInstances.Clear();
            }
        }
        void AddJoints(InventoryItem item)
        {
            int jointsUsed = rData.JointCount;
            // Free room: with totalJoints 15 and 9 loaded, 6 fit. A stack of 4 adds all 4; a stack
            // of 10 adds 6 and leaves 4 on the item.
            int jointsAdded = totalJoints - jointsUsed;
            if (jointsAdded > 0)
            {
                if (item.Quantity < jointsAdded)
                {
                    jointsAdded = item.Quantity;
                }

                // Each call adds a separate stack, even for the same joint type and quality.
                rData.joints.Add(new InventoryItem() { Item = item.Item, SimpleQuality = item.SimpleQuality, quantity = jointsAdded });
                item.quantity -= jointsAdded;

                InstantiateJoints();
            }
        }
        void RemoveJoints()
        {
            if(rData.JointCount > 0)
            {
                foreach (var joint in rData.joints)
                {
                    // Every stack goes back to the shop with its own quality and remaining
                    // quantity.
                    shop.shopInventory.Add(joint.Item, joint.SimpleQuality, joint.quantity);
                }
                rData.joints.Clear();
                foreach (var instance in jointInstances)
                {
                    if (instance != null) Destroy(instance);
                }
                jointInstances.Clear();
            }
        }

        void InstantiateJoints()
        {
            if (rData == null || rData.joints == null) return;
            foreach (var instance in jointInstances)
            {
                if (instance != null) Destroy(instance);
            }
            jointInstances.Clear();

            // One model per waiting joint, all from the first stack's prefab and placed by index,
            // so jointTargets needs at least JointCount entries.
            for (int i = 0; i < rData.JointCount; i++)
            {
                var instance = Instantiate(rData.joints[0].Item.prefab, jointTargets[i].position, jointTargets[i].rotation, jointTargets[i]);
                Destroy(instance.GetComponent<Opsive.UltimateCharacterController.Traits.Interactable>());
                jointInstances.Add(instance);
            }

        }
        void RemoveJointInstance()
        {
            var joint = jointInstances[jointInstances.Count - 1];
            jointInstances.Remove(joint);
            Destroy(joint);
        }

        /// <summary>
        /// Joints taken for an unfinished pack go back into the waiting list as their own stacks,
        /// so a reload does not lose them.
        /// </summary>
        void RestoreJoints()
        {
            if (rData == null || rData.packedJoints == null) return;
            if (rData.packedJoints.Count > 0 && rData.joints != null)
            {
                foreach (var item in rData.packedJoints)
                {
                    rData.joints.Add(item);
                }
            }

            rData.packedJoints.Clear();
        }

        public override bool IsWorking
        {
            get
            {
                if (rData == null) return false;
                return rData.isWorking;
            }
            set
            {
                if (rData != null)
                {
                    rData.isWorking = value;
                }
            }
        }

        public override bool GotAllSupplies
        {
            get
            {
                // Ready only when the joints cover every loaded kit: 5 kits × 3 per pack needs 15
                // joints.
                return rData.packItem != null && rData.packItem.quantity > 0 && (rData.JointCount >= rData.packItem.quantity * jointsPerPack);
            }
        }

        IEnumerator WorkRoutine()
        {
            IsWorking = true;
            MasterAudio.PlaySound3DAtTransformAndForget("packerOn", transform);
            // Stops any earlier work sound before starting a new one, so two never overlap.
            if(workSound != null && workSound.ActingVariation != null)
                workSound.ActingVariation.Stop();
            workSound = MasterAudio.PlaySound3DAtTransform("packerWork", transform);
            
            // One iteration per pack, until the kits run out.
            while (rData.packItem.quantity > 0)
            {
                // Pack count taken before the decrement below, for the progress figure.
                int packsCount = rData.packItem.quantity;
                // Cleared per pack so it only ever holds the joints of the pack in progress.
                rData.packedJoints.Clear();
                RemovePackInstance();
                float thc = 0;
                for (int i = 0; i < jointsPerPack; i++)
                {
                    // The first joint is taken at once and the others after speed/jointsPerPack
                    // each; with the wait after the loop, a pack takes speed seconds in total.
                    if (i != 0) yield return new WaitForSeconds(speed / jointsPerPack);
                    RemoveJointInstance();
                    var joint = rData.GetJoint();
                    // Sums THC × quality; this relies on GotAllSupplies having guaranteed a joint
                    // for every slot.
                    thc += (joint.Item as JointItem).THC * joint.quality;
                    rData.packedJoints.Add(joint);
                    // Share of joints and kits used up: totalJoints 15, capacity 5, 14 joints and
                    // 5 packs left gives 1 − 19/20 = 0.05.
                    progress = 1f - (float)(rData.JointCount + packsCount) / (float)(totalJoints + capacity);
                }
                
                thc /= jointsPerPack;
                // Pack quality is the mean joint THC over the kit's THC, so joints averaging 12 in
                // a kit rated 20 give 0.6.
                var packQuality = thc / (rData.packItem.Item as ShopItem).GetRealValue(Value.Type.THC);
                yield return new WaitForSeconds(speed / jointsPerPack);
                progress = 1f - (float)(rData.JointCount + packsCount) / (float)(totalJoints + capacity);
                var pack = Instantiate(rData.packItem.Item.prefab, finishedTarget);
                var shopItem = ((PackagingItem)rData.packItem.Item).makesItem;
                var packBO = pack.GetComponent<BO>();
                rData.packItem.quantity--;
                // The pack gets the product the kit makes rather than the kit item, and this
                // machine as its parent.
                pack.GetComponent<BO>().Init(this, new ItemData { Item = shopItem, quality = packQuality, position =  finishedTarget.transform.localPosition, rotation = finishedTarget.transform.localRotation }, transform);
                var destination = finishedDestination.position;

                // Snaps the destination onto a surface found within 1 unit below a point 0.5 above
                // the target; with no hit, the raw position is used.
                if (Physics.Raycast(destination + (Vector3.up * 0.5f), Vector3.down, out RaycastHit hitInfo, 1))
                {
                    destination = hitInfo.point;
                }
                // The tween does not block the loop. The position is saved and the child attached
                // only after the 1-second move, so the next pack can start while this one is still
                // moving.
                pack.transform.DOMove(destination, 1).OnComplete(() =>
                {
                    MasterAudio.PlaySound3DAtTransformAndForget("packerDone", transform);
                    pack.GetComponent<BO>().itemData.position = pack.transform.localPosition;
                    OnChildAttached(packBO);
                });
            }
            // Empties the batch once every kit is used, so GotAllSupplies reads false until the
            // machine is reloaded.
            rData.packedJoints.Clear();
            rData.packItem = null;
            rData.joints.Clear();

            if (workSound != null && workSound.ActingVariation != null)
                workSound.ActingVariation.Stop();
            StopWorking();
        }

        protected override void OnDestroy()
        {
            // Stops the looping sound and returns loaded joints and kits to the shop before the
            // base teardown.
            if (workSound != null && workSound.ActingVariation != null)workSound.ActingVariation.Stop();
            RemoveJoints();
            RemovePacks();

            base.OnDestroy();
        }
    }
}
