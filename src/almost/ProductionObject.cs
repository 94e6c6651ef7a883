/*
 * Base for placed machines that work over time and leave finished products as attached children.
 * StartWorking locks movement of the machine and its parent, starts the coroutine named
 * "WorkRoutine" and hides the finished indicator. StopWorking undoes this and shows the indicator,
 * and the string lookup means a subclass must supply a method of that name. PickupProduct moves
 * each attached product into the shop inventory, and Data.attachedItems mirrors the attached
 * children for saving.
 */
namespace almost
{
   using DarkTonic.MasterAudio;
   using Opsive.Shared.Events;
   using EventHandler = Opsive.Shared.Events.EventHandler;
   using System;
   using System.Collections.Generic;
   using UnityEngine;

   public class ProductionObject : PlacableBaseObject<SpotData>
   {
      public virtual bool IsWorking { get; set; }
      public virtual bool GotAllSupplies => false;
      /// <summary>
      /// In this class GotAllSupplies is false, so work can start only in a subclass that overrides
      /// it.
      /// </summary>
      public virtual bool CanStart => !IsWorking && GotAllSupplies;
      public virtual bool CanStop => IsWorking;

      public float progress { get; set; }
      public override bool CanPlaceAttachment => false;
      public GameObject finishedIndicator;
      public Setting indicatorSetting;
      /// <summary>
      /// A progress of 0.42 shows as "[Progress: 42%]".
      /// </summary>
      public override string ItemName => base.ItemName + (IsWorking ? ColorString("#11AB24FF", " [Progress: " + ((int)(progress * 100)).ToString() + "%]") : "");

      public virtual void StartWorking()
      {
         if (!CanStart)
            return;

         // The flag is set before the coroutine starts, so CanStart refuses a second start while
         // running.
         IsWorking = true;
         m_Movable.canMove = false;
         if (parentBO != null)
            parentBO.m_Movable.canMove = false;

         // Started by name so that StopCoroutine with the same string can end it.
         StartCoroutine("WorkRoutine");

         // Listeners get "OnProductsPickedUp" on start, on pickup, and when the last attached item
         // is detached.
         EventHandler.ExecuteEvent<ProductionObject>("OnProductsPickedUp", this);
         ShowIndicator(false);
      }
      public virtual void StopWorking()
      {
         if (!CanStop)
            return;

         IsWorking = false;

         m_Movable.canMove = true;
         if (parentBO != null)
            parentBO.m_Movable.canMove = true;

         StopCoroutine("WorkRoutine");

         EventHandler.ExecuteEvent<ProductionObject>("OnProductsFinished", this);
         ShowIndicator(true);
      }

      /// <summary>
      /// Each attached child counts as one finished product.
      /// </summary>
      public virtual int FinishedProductCount => attachedObjects.Count;

      public override void Init(Shop shop, InventoryItem inventoryItem, Transform parent)
      {
         base.Init(shop, inventoryItem, parent);

      }

      public virtual void PickupProduct()
      {
         // Copied first because OnChildDetached can change attachedObjects while the products are
         // handled.
         var finished = new List<BO>();
         for (int i = 0; i < attachedObjects.Count; i++)
         {
            finished.Add(attachedObjects[i]);
         }

         for (int i = 0; i < finished.Count; i++)
         {
            var itd = finished[i].itemData;
            var boj = finished[i];
            // Each product adds one unit at its own quality.
            shop.shopInventory.Add(itd.Item, itd.Quality, 1);
            OnChildDetached(boj);

            Destroy(boj.gameObject);
         }

         MasterAudio.PlaySound3DAtTransformAndForget("pickup", transform);

         // Cleared afterwards so no reference to the destroyed products remains.
         attachedObjects.Clear();
         EventHandler.ExecuteEvent<ProductionObject>("OnProductsPickedUp", this);
         ShowIndicator(false);
      }


      public void ShowIndicator(bool isShow)
      {
         // The indicator appears only when asked for and the setting's Value is 1.
         if (isShow && indicatorSetting.Value == 1)
         {
            finishedIndicator.SetActive(true);
         }
         else
         {
            finishedIndicator.SetActive(false);
         }
      }

      private void StartWorking(GameObject go)
      {
         StartWorking();
      }

      public override void OnChildAttached(BO childBO)
      {
         base.OnChildAttached(childBO);
         if (!this.Data.attachedItems.Contains(childBO.itemData))
            this.Data.attachedItems.Add(childBO.itemData);
      }
      public override void OnChildDetached(BO childBO)
      {
         // The saved entry is removed before the base detach, and the event fires once no attached
         // items remain.
         if (childBO != null && this.Data.attachedItems.Contains(childBO.itemData))
            this.Data.attachedItems.Remove(childBO.itemData);
         base.OnChildDetached(childBO);
         if (this.Data.attachedItems.Count < 1)
            EventHandler.ExecuteEvent<ProductionObject>("OnProductsPickedUp", this);
      }
   }
}
