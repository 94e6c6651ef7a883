/*
 * Turns an inventory entry into a carried world object. StartAbility records the entry, arms a
 * one-second timeout that stops the ability, and starts it. AbilityStarted first asks
 * UnequipInventoryItem to put away whatever is carried, and its callback schedules Equip half a
 * second later; if nothing can be unequipped, Equip runs at once. Equip spawns the item's prefab,
 * takes one unit out of the inventory and hands the object to CarryObject, and it returns that
 * unit if the carry can't start. AbilityStopped cancels both scheduled events, so an equip still
 * pending when the timeout fires never happens.
 */
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Inventory;
using Opsive.UltimateCharacterController.Items;
using PathologicalGames;
using Opsive.UltimateCharacterController.InventorySystem.Items;
using Opsive.Shared.Game;

namespace almost
{


    public class EquipInventoryItem : Opsive.UltimateCharacterController.Character.Abilities.Items.ItemAbility
    {
        /// <summary>
        /// Entry most recently equipped. UnequipInventoryItem raises its Quantity when there is no
        /// PlayerInventory, and Equip sets it to null when it fails.
        /// </summary>
        public InventoryItem equippedII;
        private CarryObject m_CarryObjectAbility;
        private UnequipInventoryItem m_UnequipIIAbility;
        public PlayerInventory m_PlayerInventory;
        private ShopTracker m_ShopTracker;
        /// <summary>
        /// Passed through as the third argument to CarryObject.StartAbility.
        /// </summary>
        private bool m_InstantEquip;
        public bool saveEquiped;

        private Opsive.Shared.Game.ScheduledEventBase equipEvent;
        private Opsive.Shared.Game.ScheduledEventBase timeoutEvent;
        private SpawnPool pool;
        /// <summary>
        /// Entry captured by StartAbility and read by Equip, which may run after a delay.
        /// </summary>
        private InventoryItem newII;

        public override void Awake()
        {
            base.Awake();
            m_CarryObjectAbility = GetAbility<CarryObject>();
            m_UnequipIIAbility = GetAbility<UnequipInventoryItem>();
            m_PlayerInventory = m_GameObject.GetCachedComponent<PlayerInventory>();
            m_ShopTracker = m_GameObject.GetCachedComponent<ShopTracker>();

            // The pool is optional. With no pool named "ObjectPool", Equip falls back to
            // Instantiate.
            if (PathologicalGames.PoolManager.Pools.ContainsKey("ObjectPool"))
                pool = PathologicalGames.PoolManager.Pools["ObjectPool"];

        }

        public void StartAbility(InventoryItem item, bool instantEquip)
        {
            // Stored before the checks, so a rejected call still overwrites the flag that the next
            // Equip reads.
            m_InstantEquip = instantEquip;
            if (CanStartAbility() && item != null && !IsActive)
            {
                // Cancels any Equip still scheduled from an earlier call.
                if (equipEvent != null) SchedulerBase.Cancel(equipEvent);
                // Caps the whole equip at one second. Unequipping plus the 0.5 s delay must finish
                // inside it, or AbilityStopped cancels the pending Equip.
                timeoutEvent = Opsive.Shared.Game.SchedulerBase.Schedule(1, () => { StopAbility(); });
                newII = item;
                StartAbility();
            }
        }

        public void StartAbility(InventoryItem item)
        {
            StartAbility(item, false);
        }

        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }

            return true;
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();

           

            // Arguments are instant false, destroy true and skipInventory false, so the old object
            // goes back to the inventory and is removed from the world. Equip then waits for the
            // callback.
            if (m_UnequipIIAbility.CanStartAbility())
            {
                m_UnequipIIAbility.StartAbility(false, true, false, OnUnequipped);
            }
            else
            {
                Equip();
            }


        }

        private void OnUnequipped()
        {
            // Leaves a half-second gap between the old object leaving and the new one arriving.
            equipEvent = Opsive.Shared.Game.SchedulerBase.Schedule(0.5f, Equip);
        }

        private void OnCarryStopped(IMovable m_Movable, bool forceStopped)
        {
            if (!forceStopped)
            {
                equipEvent = Opsive.Shared.Game.SchedulerBase.Schedule(0.5f, Equip);
            }
        }

        private void Equip()
        {
            equippedII = newII;

            GameObject go;

            if (pool != null)
            {
                go = pool.Spawn(equippedII.Item.Prefab).gameObject;
            }
            else
            {
                go = UnityEngine.Object.Instantiate(equippedII.Item.Prefab);
            }

            // The prefab must carry a BO component. Without one, a three-second hint is shown, the
            // object is destroyed and the ability stops with nothing equipped.
            var dpao = go.GetComponent<BO>();

            if (dpao == null)
            {
                EventHandler.ExecuteEvent("ShowHint", new HintData()
                {
                    message = equippedII.Item.ItemName + " not hooked up!",
                    instant = true,
                    timeShown = 3f
                });

                Debug.Log(equippedII.Item.ItemName + " not hooked up!");
                UnityEngine.Object.Destroy(go);
                equippedII = null;
                StopAbility();
                return;
            }

            // Init receives the current shop if a ShopTracker exists (otherwise null), then the
            // entry and the character's transform.
            dpao.Init(m_ShopTracker != null ? m_ShopTracker.currentShop : null, equippedII, m_Transform);

            // Zeroes only the yaw. For example, euler angles (10, 90, 5) become (10, 0, 5).
            var r = go.transform.rotation.eulerAngles;
            r.y = 0;
            go.transform.rotation = Quaternion.Euler(r);

            // One unit leaves the inventory before the carry starts. With no PlayerInventory, the
            // entry's own count is lowered instead.
            if (m_PlayerInventory != null)
            {
                m_PlayerInventory.ActiveInventory.Remove(equippedII.Item, equippedII.SimpleQuality, 1);
            }
            else
            {
                equippedII.Quantity--;
            }

            dpao.IsPickedUp = true;

            var m_Movable = go.GetComponent<IMovable>();
            // Movables other than MovableCarry are set to identity rotation, which discards the
            // pitch and roll kept above.
            if (m_Movable != null && !(m_Movable is MovableCarry))
            {
                go.transform.rotation = Quaternion.Euler(Vector3.zero);
            }

            go.SetActive(false);

            // On success, an IInteractableTarget on the object is told that this character
            // interacted with it.
            if (m_CarryObjectAbility.StartAbility(m_Movable, true, m_InstantEquip))
            {
                var its = go.GetComponent<Opsive.UltimateCharacterController.Traits.IInteractableTarget>();
                if (its != null)
                    its.Interact(base.m_GameObject);
            }
            else
            {
                // Undoes the decrement when the carry can't start, through the same path that
                // lowered the count above.
                if (m_PlayerInventory != null)
                {
                    m_PlayerInventory.ActiveInventory.Add(equippedII.Item, equippedII.SimpleQuality, 1);
                }
                else
                {
                    equippedII.Quantity++;
                }
                equippedII = null;
                UnityEngine.Object.Destroy(go);
            }

            // Reached on both success and failure, so the ability ends as soon as Equip has run.
            StopAbility();
        }


        protected override void AbilityStopped(bool force)
        {
            // Cancelling both here means a timeout stop drops a pending Equip, and a stop from
            // Equip drops the timeout.
            if (equipEvent != null) SchedulerBase.Cancel(equipEvent);
            if (timeoutEvent != null) SchedulerBase.Cancel(timeoutEvent);
            base.AbilityStopped(force);

        }

        private void OnAbilityEquipItemComplete(Item arg1, int arg2)
        {
            StopAbility();
        }

        public override bool IsConcurrent
        {
            get
            {
                return true;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
