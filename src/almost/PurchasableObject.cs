/*
 * Makes a world item that the player buys, or picks up for free, by interacting with it. Awake
 * builds its item data from purchasebleItem and quality, and the global "OnLoaded" event rebuilds
 * it after seed entries are swapped for the WeedDB seed. On that event the object also destroys
 * itself once the stored purchase count reaches maxItems. TryBuy charges Price unless free, adds
 * quantity units to the inventory, saves the new count and shows a hint. It then hides the object
 * and can equip the item 0.1 s later.
 */
namespace almost
{
   using DarkTonic.MasterAudio;
   using Opsive.Shared.Events;
   using Opsive.Shared.Game;
   using Opsive.UltimateCharacterController.Character;
   using Opsive.UltimateCharacterController.Inventory;
   using Opsive.UltimateCharacterController.Traits;
   using UnityEngine;

   public class PurchasableObject : BaseObject<ItemData>
   {
      /// <summary>  ///   The amount of time before the item respawns after being picked up.  /// </summary>

      [Tooltip("amount of time before the item respawns after being picked up.")]
      public float respawnTime = -1;
      /// <summary>
      /// -1 means no limit, and the saved count is then not checked.
      /// </summary>
      public int maxItems = -1;

      public string purchasableID;

      public BI purchasebleItem;

      /// <summary>
      /// Multiplied by 100 for ItemData.Quality, so 1 becomes 100.
      /// </summary>
      public int quality;
      public int quantity;

      public bool isSeed;

      public bool isFree;

      public bool autoEquip;

      /// <summary>
      /// Loaded from ASS only when maxItems is set. Each purchase saves it pre-incremented under
      /// "PURCHASE" and purchasableID.
      /// </summary>
      private int timesPurchased;

      protected override void Awake()
      {
         // Registered globally rather than on this game object, and removed in OnDestroy.
         EventHandler.RegisterEvent("OnLoaded", OnLoaded);

         itemData = new ItemData
         {
            Item = purchasebleItem,
            Quality = quality * 100
         };
      }

      protected override void OnDestroy()
      {
         EventHandler.UnregisterEvent("OnLoaded", OnLoaded);
      }

      public void OnLoaded()
      {
         if (isSeed)
         {
            // Swaps the strain for its seed before itemData is rebuilt, so the inventory receives
            // the seed.
            purchasebleItem = Singleton<WeedDB>.Instance.GetSeed(purchasebleItem as StrainItem);
         }

         itemData = new ItemData
         {
            Item = purchasebleItem,
            Quality = quality * 100
         };

         HasBeenPurchased();
      }

      private void HasBeenPurchased()
      {
         if (maxItems != -1)
         {
            timesPurchased = ASS.Load("PURCHASE", purchasableID, 0);

            // With maxItems 1 and a saved count of 1, the object is destroyed on load.
            if (timesPurchased >= maxItems)
            {
               Destroy(gameObject);
            }
         }

      }

      /// <summary>
      /// Unit price times quantity, e.g. 20 × 3 = 60.
      /// </summary>
      public int Price => purchasebleItem.Price * quantity;
      public override string ItemName
      {
         get
         {
            // For 3 paid seeds this gives the coloured "3", the name, " SEED", "s " and "[$60]";
            // free items drop the price tag.
            if (quantity > 1)
            {
               return "<color=" + quantityColor + ">" + quantity + "</color> " + purchasebleItem.ItemName +
                      (isSeed ? " SEED" : "") + (quantity > 1 ? "s " : " ") +
                      (isFree ? "" : ("<color=" + priceColor + ">[$" + Price + "]</color>"));
            }
            else
               return purchasebleItem.ItemName + (isSeed ? " SEEDS" : "") + (quantity > 1 ? "s " : " ") +
                      (isFree ? "" : ("<color=" + priceColor + ">[$" + Price + "]</color>"));
         }
      }

      private string quantityColor = "#70FF8EFF";
      private string priceColor = "#70FF8EFF";

      public override void Interact(GameObject character)
      {
         // When actions are set, the base interaction handles it and TryBuy is not called.
         if (actions != null)
         {
            base.Interact(character);
            return;
         }

         TryBuy();
      }

      public void TryBuy()
      {
         if (isFree)
         {
            EventHandler.ExecuteEvent(gameObject, "OnItemPickedUp");
            ASS.Save("PURCHASE", purchasableID, ++timesPurchased);
            Main.Instance.Inventory.Add(purchasebleItem, itemData.Quality, quantity);
            MasterAudio.PlaySound3DAtTransformAndForget("pickup", transform);
            EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData
            {
               instant = true,
               message = ("Picked up " + purchasebleItem.ItemName).ToUpper() + (isSeed ? " SEEDS" : ""),
               timeShown = 1.0f
            });

            // Hidden at once, then destroyed 0.1 s later, so free pickups never respawn.
            gameObject.SetActive(false);

            SchedulerBase.Schedule(0.1f, () =>
            {
               if (autoEquip)
                  AutoEquip();


               Destroy(gameObject);
            });

            OnPickup.Invoke();
         }
         else
         {
            // If SpendCash returns false, only an error hint and sound follow, and neither the
            // inventory nor the count changes.
            if (Singleton<Main>.Instance.SpendCash(Price))
            {
               EventHandler.ExecuteEvent(gameObject, "OnItemPickedUp");
               ASS.Save("PURCHASE", purchasableID, ++timesPurchased);
               Main.Instance.Inventory.Add(purchasebleItem, itemData.Quality, quantity);
               MasterAudio.PlaySound3DAtTransformAndForget("buy", transform);
               EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData
               {
                  instant = true,
                  message = ("Purchased " + purchasebleItem.ItemName).ToUpper() + (isSeed ? " SEEDS" : ""),
                  timeShown = 0.5f
               });

               // Only paid items respawn; the same object is reactivated after respawnTime.
               if (respawnTime > 0)
               {
                  SchedulerBase.Schedule(respawnTime, () => { gameObject.SetActive(true); });
               }

               gameObject.SetActive(false);

               SchedulerBase.Schedule(0.1f, () =>
               {
                  if (autoEquip)
                     AutoEquip();
               });

               OnPickup.Invoke();
            }
            else
            {
               EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData
               {
                  instant = true,
                  message = "not enough cash!".ToUpper(),
                  timeShown = 1.0f
               });

               MasterAudio.PlaySoundAndForget("error");
            }
         }
      }

      private void AutoEquip()
      {
         // Uses the character stored by the base class; nothing happens if it has no
         // UltimateCharacterLocomotion.
         UltimateCharacterLocomotion ucl = character.GetCachedComponent<UltimateCharacterLocomotion>();
         if (ucl)
         {
            var equipInven = ucl.GetAbility<EquipInventoryItem>();
            if (equipInven != null)
            {
               equipInven.StartAbility(Main.Instance.Inventory.GetInventoryItem(purchasebleItem));
            }
         }
      }

      private void AssignToInteractable()
      {
         // Needs an Interactable with at least one target slot; this object replaces the first.
         gameObject.GetComponent<Interactable>().Targets[0] = this;
      }
   }
}
