/*
 * Player-owned inventory that can send additions to a shop's inventory and records the shop the
 * player is in. ActiveInventory picks the container that receives items, based on the global
 * simple mode and the useShopInventory flag. After loading, a single pending entry saved under a
 * separate key is added to that container, and the key is then cleared.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using System;
using UnityEngine;
using I2.Loc;
using Opsive.Shared.Inventory;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class PlayerInventory : InventoryContainer, IOwner
    {
        public Shop currentShop;

        public bool useShopInventory = false;

        protected override void OnEnable()
        {
            base.OnEnable();
            EventHandler.RegisterEvent<Shop>(gameObject, "OnShopChanged", OnShopChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<Shop>(gameObject, "OnShopChanged", OnShopChanged);
        }

        #region Interface

        /// <summary>
        /// Fixed identity values; assigning either one throws NotImplementedException.
        /// </summary>
        public string OwnerID { get { return "Player"; } set { throw new NotImplementedException(); } }
        public string GroupID { get { return "Local"; } set { throw new NotImplementedException(); } }

        public InventoryContainer ActiveInventory
        {
            get
            {
                if (Main.Simple)
                {
                    // In simple mode the shop inventory is returned without the null fallback used
                    // below.
                    return ShopInventory;
                }

                if (useShopInventory)
                {
                    if (ShopInventory != null)
                    {
                        return ShopInventory;
                    }
                    return this;
                }

                return this;
            }
        }

        public InventoryContainer ShopInventory
        {
            get
            {
                // Reads index 1 of the shop list, so at least two shops must be registered.
                return Singleton<MI>.Instance.shops[1].shopInventory;
            }
        }

        public void UseShopInventory(bool useShop)
        {
            useShopInventory = useShop;
        }

        #endregion

        private void OnShopChanged(Shop shop)
        {
            currentShop = shop;

            // Re-raises the change on this GameObject, so only listeners bound to the player
            // object receive it.
            EventHandler.ExecuteEvent<Shop>(gameObject, "OnShopInventoryChanged", shop);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            InventoryItem emptyInventoryItem = ASS.Load<InventoryItem>(this.gameObject.name, "eII", null);

            if (emptyInventoryItem != null)
            {
                ActiveInventory.Add(emptyInventoryItem.Item, emptyInventoryItem.SimpleQuality, emptyInventoryItem.quantity);
            }

            //Remove it
            ASS.Save<InventoryItem>(this.gameObject.name, "eII", null);
        }
    }
}
