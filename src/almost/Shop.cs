/*
 * Ties one shop location together: it gathers the managers found under two parent objects, tracks
 * which customers are inside and which are queued for a counter, and passes load and save calls on
 * to its data, inventory, managers, staff and missions. Custom managers under managerParent are
 * searched before those under defaultManagerParent in every lookup, so a custom manager answers
 * ahead of a default one for the same item or type. OnLoaded must run after Awake, because Awake
 * fills both manager lists that the delayed load callbacks and the GetManager overloads walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.Game;

namespace almost
{
    public class Shop : MonoBehaviour {
        /// <summary>
        /// IsOwner matches this against IOwner.OwnerID with a plain string comparison.
        /// </summary>
        public string owner;
        public string shopID;
        
        /// <summary>
        /// Key for every ASS.Save and ASS.Load call on this shop, both here and in ShopData through
        /// ID.
        /// </summary>
        public string ID => shopID;

        public ShopInventory shopInventory;

        public ShopValues shopValues;

        public StructureController structureController;

        public GameObject managerParent;

        public GameObject defaultManagerParent;

        public Collider salesRoomArea;

        public ShopData shopData;

        public MissionList missions;

        public NPCStaffManager staffManager;

        /// <summary>
        /// When set, OnLoaded skips restoring the name and open state, and Start skips keeping
        /// nearby spawn zones active. Data, inventory, managers, staff and missions still load.
        /// </summary>
        public bool notAshop;

        private string shopName;
        public string ShopName {
            get => shopName;
            // Each assignment is written through ASS.Save and announced with OnShopNameChanged,
            // including the one OnLoaded makes, so listeners such as UpgradeSign refresh after a
            // load.
            set {
                shopName = value;
                ASS.Save(shopID, "shopN", shopName);
                EventHandler.ExecuteEvent<StructureController, string>("OnShopNameChanged", structureController, shopName);
            }
        }

        private bool isOpen = false;
        public bool IsOpen { 
            get => isOpen; 
            // Saved on every assignment. OnLoaded restores it with a default of true when nothing
            // was stored, while the field itself starts false.
            set {
                isOpen = value;
                ASS.Save(shopID, "open", isOpen);
            }
        }

        private void Awake()
        {
            // Replaces the empty starting lists with every active BaseManager on each parent or
            // its children. All manager lookups and the load and save loops read these lists.
            managers = managerParent.GetComponentsInChildren<BaseManager>().ToList();
            defaultManagers = defaultManagerParent.GetComponentsInChildren<BaseManager>().ToList();
            if (shopData == null) {
                shopData = GetComponent<ShopData>();
            }

            // Fallback lookups for references left unassigned. shopData can still end up null,
            // which OnLoaded and OnSave check before use.
            if (structureController == null) {
                structureController = gameObject.GetComponentInChildren<StructureController>();
            }
        }

        private void Start()
        {
            if (notAshop) return;

            // Every SpawnZone whose collider overlaps a 25-unit sphere around the shop is marked
            // KeepActive. All layers count, and trigger colliders are included.
            Collider[] colliders = Physics.OverlapSphere(transform.position, 25f, Physics.AllLayers, QueryTriggerInteraction.Collide);
            foreach (Collider col in colliders) {
                SpawnZone spawnZone = col.GetComponent<SpawnZone>();

                if (spawnZone != null) {
                    spawnZone.KeepActive = true;
                }
            }
        }

        private List<BaseManager> managers = new List<BaseManager>();
        private List<BaseManager> defaultManagers = new List<BaseManager>();

        private DisplayManager displayManager;
        public DisplayManager DisplayManager {
            get {
                if (displayManager == null) {
                    // Cached after the first lookup; GetManager<T> returns null when no manager of
                    // this type exists.
                    displayManager = this.GetManager<DisplayManager>() as DisplayManager;
                }
                return displayManager;
            }            
        }

        private DecoManager decoManager;
        public DecoManager DecoManager {
            get {
                // A null result counts as not found, so the search runs again on each access until
                // a DecoManager exists.
                if (decoManager == null) {
                    decoManager = this.GetManager<DecoManager>() as DecoManager;
                }
                return decoManager;
            }
        }

        /// <summary>
        /// Queue for counters, served first in first out. Contains checks keep each customer in at
        /// most once, both here and in customersInShop.
        /// </summary>
        private List<NPCCustomer> customersInLine = new List<NPCCustomer>();
        public List<NPCCustomer> customersInShop = new List<NPCCustomer>();
        public int CustomerCount => customersInShop.Count;

        public void EnteringShop(NPCCustomer customer) {
            if(!customersInShop.Contains(customer))
                customersInShop.Add(customer);
        }
        public void LeavingShop(NPCCustomer customer) {
            // Leaving the shop also removes the customer from the line, so a departed customer is
            // never handed a counter.
            if (customersInShop.Contains(customer))
                customersInShop.Remove(customer);

            LeaveLine(customer);
        }

        public void GetInLine(NPCCustomer customer) {
            if (!customersInLine.Contains(customer))
                customersInLine.Add(customer);
        }
        public void LeaveLine(NPCCustomer customer) {
            if (customersInLine.Contains(customer))
                customersInLine.Remove(customer);
        }

        public void OnCounterAvailable(CounterObject counter) {
            // Serves the head of the line: with [A, B] queued, A receives GotCounter with this
            // counter and the line becomes [B]. An empty line leaves the counter unclaimed.
            if (customersInLine.Count > 0) {
                NPCCustomer customer = customersInLine[0];
                EventHandler.ExecuteEvent<CounterObject>(customer.gameObject, "GotCounter", counter);

                LeaveLine(customer);
            }
        }

        private List<LineObject> placemats = new List<LineObject>();

        /// <summary>
        /// Returns the first LineObject in DecoManager.objectList order that has no current
        /// customer and is on the navmesh. It returns null if there is no DecoManager or no such
        /// placemat. placemats is cleared and refilled on each call, and nothing is reserved here.
        /// </summary>
        public LineObject GetPlace(NPCCustomer customer) {
            if (DecoManager != null) {
                placemats.Clear();
                for (int i = 0; i < DecoManager.objectList.Count; i++) {
                    LineObject line = DecoManager.objectList[i] as LineObject;

                    if (line != null && line.currentCustomer == null && line.IsOnNavmesh) {
                        placemats.Add(line);
                    }
                }

                if(placemats != null && placemats.Count > 0) {
                    return placemats[0];
                }

            }

            return null;
        }

        public bool IsOwner(IOwner owner) {
            return this.owner == owner.OwnerID;
        }

        /// <summary>
        /// Both overloads ask custom managers before defaults and return the first whose IsManager
        /// accepts the item, or null when none does.
        /// </summary>
        public BaseManager GetManager(BI bi) {
            for (int i = 0; i < managers.Count; i++) {
                if (managers[i].IsManager(bi)) {
                    return managers[i];
                }
            }
            for (int i = 0; i < defaultManagers.Count; i++) {
                if (defaultManagers[i].IsManager(bi)) {
                    return defaultManagers[i];
                }
            }

            return null;
        }
        public BaseManager GetManager(BO bo) {
            for (int i = 0; i < managers.Count; i++) {
                if (managers[i].IsManager(bo)) {
                    return managers[i];
                }
            }
            for (int i = 0; i < defaultManagers.Count; i++) {
                if (defaultManagers[i].IsManager(bo)) {
                    return defaultManagers[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Matches on the exact runtime type, so a manager whose class derives from T is not
        /// returned.
        /// </summary>
        public BaseManager GetManager<T>() {
            for (int i = 0; i < managers.Count; i++) {
                if(managers[i].GetType() == typeof(T)) {
                    return managers[i];
                }
            }

            //No custom manager of that type, so search the defaults.
            for (int i = 0; i < defaultManagers.Count; i++) {
                if(defaultManagers[i].GetType() == typeof(T)) {
                    return defaultManagers[i];
                }
            }

            return null;
        }
        
        /// <summary>
        /// Builds a fresh list on every call, with the custom managers' objects first and the
        /// defaults' after. Each Concat followed by ToList copies the list built so far.
        /// </summary>
        public List<BO> GetPlacedObjects() {
            List<BO> objects = new List<BO>();

            foreach (BaseManager manager in managers) {
                objects = objects.Concat(manager.ManagedObjects).ToList();
            }
            foreach (BaseManager manager in defaultManagers) {
                objects = objects.Concat(manager.ManagedObjects).ToList();
            }

            return objects;
        }

        /// <summary>
        /// Restores the name and open state first, then shop data and inventory, while managers,
        /// staff and missions load later on timers. Because the properties save on assignment, the
        /// loaded values are written straight back, and the defaults apply when nothing was stored.
        /// </summary>
        public void OnLoaded() {
            if (!notAshop) {
                ShopName = ASS.Load(shopID, "shopN", "Weed Shop");
                IsOpen = ASS.Load(shopID, "open", true);
            }

            if (shopData != null) {
                shopData.LoadData(this);
            }
            if (shopInventory != null) {
                shopInventory.SetupInventory(this);
            }

            SchedulerBase.Schedule(0.5f, () => { 
                // Half a second after this call, each manager gets its shop reference just before
                // its own OnLoaded.
                for (int i = 0; i < managers.Count; i++) {
                    managers[i].shop = this;
                    managers[i].OnLoaded();
                }
                for (int i = 0; i < defaultManagers.Count; i++) {
                    defaultManagers[i].shop = this;
                    defaultManagers[i].OnLoaded();
                }
                if (staffManager != null) {
                    staffManager.OnLoaded();
                }
            });
            // Missions load at one second, after the managers. A flag is then saved under the
            // PortML key for this shop ID.
            SchedulerBase.Schedule(1f, () => {
                missions.OnLoaded(this);
                ASS.Save("PortML", shopID, true);
            });
            
        }

        /// <summary>
        /// Saves in a fixed order: shop data if present, custom managers, default managers,
        /// missions, then staff if present.
        /// </summary>
        public void OnSave() {
            if (shopData != null) {
                shopData.OnSave();
            }

            for (int i = 0; i < managers.Count; i++) {
                managers[i].OnSave();
            }
            for (int i = 0; i < defaultManagers.Count; i++) {
                defaultManagers[i].OnSave();
            }

            missions.OnSave();

            if (staffManager != null) {
                staffManager.OnSave();
            }
        }

        
    }
}
