/*
 * Builds a shop's physical structure from upgrades. On the global OnLoaded event it lists every
 * upgrade in the database as available and restores the light manager. A hundredth of a second
 * later it grants any missing default upgrades and runs Setup, which hands this controller to each
 * UpgradeBase so it can apply or remove its effects. Using an upgrade marks it in use and reruns
 * Setup, and a changed room layout triggers decoration repositioning. The event registrations last
 * only while the component is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.Game;
using UnityEngine;

namespace almost
{
    public class StructureController : MonoBehaviour {
        public Shop shop;

        public DataBase upgradeDB;
        public InventoryContainer availableUpgrades;
        public UpgradeInventory upgradeInventory;

        public Transform indoorParent;
        public Transform outdoorParent;
        public Transform enterTarget;
        public GameObject lookTarget;
        public Transform deliveryTarget;
        public Transform staffTarget;
        public Transform securityTarget;

        public List<UpgradeBase> upgradeObjects;
        
        public List<UpgradeItem> defaultUpgrades;

        public ShopLightManager shopLightManager;

        public string ShopName {
            get {
                return shop.ShopName;
            }
        }

        private void OnEnable() {
            EventHandler.RegisterEvent("OnLoaded", OnLoaded);
            EventHandler.RegisterEvent("OnSave", OnSave);
        }
        private void OnDisable() {
            EventHandler.UnregisterEvent("OnLoaded", OnLoaded);
            EventHandler.UnregisterEvent("OnSave", OnSave);
        }

        public void OnLoaded() {
            AddAllAvailable();
            if (shopLightManager) shopLightManager.OnLoaded(shop);
            SchedulerBase.Schedule(0.01f, () => { 
                AddDefaults();
                Setup();
            });
        }

        private void OnSave() {
            if (shopLightManager) shopLightManager.OnSave();
        }

        private void AddAllAvailable() {
            foreach(BI bi in upgradeDB.GetAllItems()) {
                // Each database item is added with quality 100 and quantity 1 on every load.
                availableUpgrades.Add(bi, 100, 1);
            }
        }

        private void AddDefaults() {
            foreach(UpgradeItem ui in defaultUpgrades) {
                // Only defaults the shop does not already hold are added and marked in use. A
                // default that is held but not in use is left as it is.
                if(upgradeInventory.Quantity(ui) < 1) {
                    upgradeInventory.Add(ui, 100, 1);
                    upgradeInventory.SetInUse(ui, true);
                }
            }
        }

        public void Setup() {
            foreach(UpgradeBase ub in upgradeObjects) {
                ub.Setup(this);
            }
        }

        public void OnStructureChanged(UpgradeShop shopUpgrade) {
            // SendMessage reaches RepositionDeco on any component of this object and does not
            // require a receiver. OnReposition is raised globally a tenth of a second later.
            gameObject.SendMessage("RepositionDeco", this, SendMessageOptions.DontRequireReceiver);
            SchedulerBase.Schedule(0.1f, () => {
                EventHandler.ExecuteEvent<Shop>("OnReposition", shop);
            });
        }

        public void OnUseUpgrade(StructureController shopController, UpgradeItem upgradeItem) {
            // Requests for other controllers are ignored. The item is marked in use before Setup
            // so each upgrade object sees the new state.
            if(shopController == this) {
                upgradeInventory.SetInUse(upgradeItem, true);
                Setup();
                EventHandler.ExecuteEvent<StructureController, UpgradeItem>("OnUseUpgrade", this, upgradeItem);
                EventHandler.ExecuteEvent("UpdateShopProbes");
            }
        }

        private void GetAllUpgrades() {
            upgradeObjects = GetComponentsInChildren<UpgradeBase>().ToList();
        }
    }
}
