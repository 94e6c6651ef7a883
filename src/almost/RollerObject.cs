/*
 * Implements a production machine that rolls loaded papers and weed into joints. Using an item
 * loads a batch: exactly capacity papers, or capacity × the papers' Yield of weed, and anything
 * already loaded is first returned to the shop inventory. RollerData holds the loaded stacks and
 * the working flag and is saved as the item payload, so a roller saved mid-run restarts on setup.
 * WorkRoutine uses one paper and one joint's worth of weed per step. Each step spawns a joint that
 * slides out and becomes an attached product, and at the end the load is cleared and work stops.
 */
namespace almost
{
   using DarkTonic.MasterAudio;
   using DG.Tweening;
   using Opsive.Shared.Events;
   using System.Collections;
   using UnityEngine;

   [System.Serializable]
   public class RollerData
   {
      /// <summary>
      /// Null stacks mean nothing of that kind is loaded.
      /// </summary>
      public InventoryItem selectedWeed;
      public InventoryItem selectedPapers;

      /// <summary>
      /// Backs the overridden IsWorking, so the running state is saved with the payload.
      /// </summary>
      public bool isWorking = false;
   }

   public class RollerObject : ProductionObject
   {
      public GameObject papersObject;
      public Transform weedTransform;
      public Transform papersTarget;
      public Transform jointsTarget;

      public RollerData rData = new RollerData();
      /// <summary>
      /// Papers per batch, read from the item's Capacity value.
      /// </summary>
      private int capacity;
      /// <summary>
      /// Seconds per joint: Speed divided by capacity, e.g. 30 / 10 gives 3 s.
      /// </summary>
      private float speed;

      private PlaySoundResult workSound;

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

      protected override void OnSetup(ItemData data)
      {
         base.OnSetup(data);

         rData = data.GetPayload<RollerData>();
         // A roller without a saved payload starts empty.
         if (rData == null)
            rData = new RollerData();

         weedTransform.localScale = Vector3.zero;
         capacity = data.GetItem<ShopItem>().GetRealValue(Value.Type.Capacity);
         speed = (float)data.GetItem<ShopItem>().GetRealValue(Value.Type.Speed) / capacity;

         InstantiatePapers();
         UpdateWeed();
         progress = 0;
         // The flag is cleared first because CanStart refuses while IsWorking is true; without
         // this a saved run would not resume.
         if (IsWorking)
         {
            IsWorking = false;
            StartWorking();
         }
      }

      public override void OnPreSave()
      {
         base.OnPreSave();
         // Writes the current stacks and flag into the item data before it is saved.
         this.Data.SetPayload(rData);
      }


      private void UseInventoryItem(InventoryItem item)
      {
         if (item.Item is PapersItem)
         {
            AddPapers(item);
         }
         else if (item.Item is StrainItem)
         {
            AddWeed(item);
         }
      }

      private void AddPapers(InventoryItem item)
      {
         if (item == null)
         {
            RemovePapers();
            return;
         }

         // A stack of 25 with capacity 10 leaves 15 in the stack and loads 10; fewer than 10 only
         // shows an error.
         if (item.Quantity >= capacity)
         {
            RemovePapers();
            item.quantity -= capacity;
            rData.selectedPapers = new InventoryItem { Item = item.Item, SimpleQuality = item.SimpleQuality, quantity = capacity };

            InstantiatePapers();
         }
         else
         {
            EventHandler.ExecuteEvent<string>("ShowError", "You need at least " + capacity + " papers!");
         }
      }

      private void InstantiatePapers()
      {
         // Does nothing without loaded papers, and it replaces any existing papers model with the
         // papers item's prefab.
         if (rData == null || rData.selectedPapers == null || rData.selectedPapers.Item == null)
            return;

         if (papersObject != null)
         {
            Destroy(papersObject);
         }

         papersObject = Instantiate((rData.selectedPapers.Item as PapersItem).prefab, papersTarget);
         papersObject.transform.localPosition = Vector3.zero;
         papersObject.transform.rotation = papersTarget.transform.rotation;
      }

      private void RemovePapers()
      {
         // Refunds the loaded papers and destroys the model; rData.selectedPapers is left set
         // here.
         if (rData.selectedPapers != null && rData.selectedPapers.Item != null)
         {
            shop.shopInventory.Add(rData.selectedPapers.Item, rData.selectedPapers.SimpleQuality, rData.selectedPapers.quantity);

            Destroy(papersObject);
         }

      }

      private void AddWeed(InventoryItem item)
      {
         // Weed needs papers loaded first, because the amount depends on the papers' Yield.
         if (item == null || rData.selectedPapers == null)
         {
            RemoveWeed();
            return;
         }

         // Capacity 10 with papers Yield 2 needs 20 g.
         int neededWeed = capacity * (rData.selectedPapers.item as ShopItem).GetRealValue(Value.Type.Yield);
         if (item.Quantity >= neededWeed)
         {
            RemoveWeed();
            // The weed is taken from the shop inventory rather than from the used item's stack,
            // and the result of that call goes to the error log.
            Debug.LogError("Remove weed " + shop.shopInventory.RemoveWeed(item.Item, neededWeed));

            rData.selectedWeed = new InventoryItem { Item = item.Item, quality = item.quality, quantity = neededWeed };
            UpdateWeed();
         }
         else
         {
            EventHandler.ExecuteEvent<string>("ShowError", "You need " + neededWeed + "g of weed!");
         }
      }

      private void RemoveWeed()
      {
         if (rData.selectedWeed != null && rData.selectedWeed.Item != null)
         {
            shop.shopInventory.AddWeed(rData.selectedWeed.Item, rData.selectedWeed.quality, rData.selectedWeed.quantity);

            weedTransform.localScale = Vector3.zero;
         }
      }

      private void UpdateWeed()
      {
         if (rData == null || rData.selectedWeed == null || rData.selectedPapers == null || rData.selectedPapers.Item == null)
            return;

         int neededWeed = capacity * (rData.selectedPapers.item as ShopItem).GetRealValue(Value.Type.Yield);
         // Scales the weed model by the fraction left: 10 g of 20 gives 0.5, clamped to 0–1, and 0
         // when nothing is needed.
         weedTransform.localScale = Vector3.one * Mathf.Clamp(neededWeed == 0 ? 0 : (float)rData.selectedWeed.Quantity / neededWeed, 0, 1f);
      }


      public override bool IsWorking
      {
         get
         {
            if (this.rData == null)
               return false;
            else return this.rData.isWorking;
         }
         set
         {
            if (this.rData != null)
               this.rData.isWorking = value;
         }
      }

      /// <summary>
      /// Work can start only with at least one paper and some weed loaded.
      /// </summary>
      public override bool GotAllSupplies => this.rData.selectedPapers != null && this.rData.selectedPapers.quantity > 0 && this.rData.selectedWeed != null && this.rData.selectedWeed.quantity > 0;

      private IEnumerator WorkRoutine()
      {
         MasterAudio.PlaySound3DAtTransformAndForget("rollerOn", this.transform);
         // Any loop sound still playing is stopped before a new one starts, so loops do not stack.
         if (workSound != null && workSound.ActingVariation != null)
            workSound.ActingVariation.Stop();
         workSound = MasterAudio.PlaySound3DAtTransform("rollerWork", this.transform);

         int weedPerJoint = (this.rData.selectedPapers.item as PapersItem).GetRealValue(Value.Type.Yield);
         progress = 0;
         IsWorking = true;
         // Each pass waits speed seconds, then uses one paper and weedPerJoint grams.
         while (this.rData.selectedPapers.quantity > 0)
         {
            yield return new WaitForSeconds(this.speed);
            this.rData.selectedPapers.quantity--;
            this.rData.selectedWeed.quantity -= weedPerJoint;
            UpdateWeed();

            // With capacity 10 and yield 2, after 3 joints 14 g of 20 remain, so progress is 0.3.
            progress = 1.0f - (float)this.rData.selectedWeed.Quantity / (capacity * weedPerJoint);

            GameObject joint = Instantiate((this.rData.selectedPapers.item as PapersItem).jointItem.prefab, this.jointsTarget);
            // The joint item comes from JointDB for the papers' joint type and the loaded strain,
            // and it carries the weed's quality.
            var jointItm = Singleton<JointDB>.Instance.GetJointItem(((this.rData.selectedPapers.Item as PapersItem).jointItem as JointItem), (this.rData.selectedWeed.Item as StrainItem));
            var jointBO = joint.GetComponent<BO>();
            jointBO.Init(this, new ItemData { Item = jointItm, quality = this.rData.selectedWeed.quality, position = jointsTarget.transform.localPosition, rotation = jointsTarget.transform.localRotation }, this.transform);

            // The joint slides 0.25 units along local Z over 1 s and counts as an attached product
            // only when the move completes.
            joint.transform.DOLocalMoveZ(0.25f, 1f).OnComplete(() =>
           {
              MasterAudio.PlaySound3DAtTransformAndForget("rollerDone", this.transform);
              joint.GetComponent<MovableCarry>().DropWithPhysics();
              joint.GetComponent<MovableCarry>().CancelPhysics();
              this.OnChildAttached(jointBO);
           });
         }

         if (papersObject)
         {
            Destroy(this.papersObject);
         }
         // The stacks are cleared after the loop, so nothing is refunded when the roller is later
         // destroyed.
         this.rData.selectedWeed = null;
         this.rData.selectedPapers = null;

         if (workSound != null && workSound.ActingVariation != null)
            workSound.ActingVariation.Stop();

         // StopWorking frees movement, fires "OnProductsFinished" and shows the indicator.
         this.StopWorking();
      }

      protected override void OnDestroy()
      {
         if (workSound != null && workSound.ActingVariation != null)
            workSound.ActingVariation.Stop();
         // A roller destroyed while loaded returns its weed and papers to the shop inventory.
         RemoveWeed();
         RemovePapers();
         base.OnDestroy();
      }
   }
}
