/*
 * Lets a character carry a movable object by equipping the item tied to it and steering the object
 * from the look source. StartAbility stores the IMovable, and AbilityStarted force-equips its
 * item. The will-equip event then activates the object and calls StartMove, and the equip-complete
 * event marks the carry as established. While the object reports it is moving, ApplyPosition moves
 * it each update to the look source's position and look direction. Stopping unequips the item and,
 * once the unequip is done, raises OnCarryStopped, calls StopMove and clears the shared state; a
 * save handler records the carried object's item under this character's name.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Input;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Traits.Damage;
using almost;

namespace almost
{
    //built on parentobject, includes placing

    public class CarryObject : ItemAbility
    {
        /// <summary>
        /// Follows the camera perspective through OnChangePerspectives and is copied onto each new
        /// movable's IsFirstPerson when a carry starts.
        /// </summary>
        public bool firstPersonView;
        /// <summary>
        /// The object being carried; set in StartAbility and cleared when the unequip finishes or
        /// when the ability stops with nothing carried.
        /// </summary>
        public IMovable m_Movable { get; set; }
        /// <summary>
        /// Becomes true only when the equip-complete event for the carried item arrives while not
        /// stopping; CanStopAbility requires it, so a carry cannot be stopped normally before its
        /// item is equipped.
        /// </summary>
        public bool isCarryingObject = false;
        /// <summary>
        /// Holds the carried IMovable's GameObject next to m_Movable and is cleared with it in
        /// OnUnequipFinished.
        /// </summary>
        public GameObject movable;

        protected ILookSource m_LookSource;                         // Needed for calculating the rotation position of the object.
        protected Transform m_LookSourceTransform;                  // The Transform of the ILookSource.
        /// <summary>
        /// Its equippedII is cleared whenever a carry ends.
        /// </summary>
        private EquipInventoryItem m_EquipIIAbility;
        private ForceEquip m_Equip;
        /// <summary>
        /// Passed to the movable's StartMove; stored on each start call.
        /// </summary>
        private bool instantPosition;
        /// <summary>
        /// Passed to ForceEquipItem in AbilityStarted.
        /// </summary>
        private bool m_InstantEquip;

        private PlayerInventory m_PlayerInventory;
        private PlayerInput m_PlayerInput;

        public ItemType defaultItem;
        /// <summary>
        /// Set by a non-forced stop and cleared in OnUnequipFinished; while set, both start checks
        /// and StartAbility refuse.
        /// </summary>
        public bool waitingForUnequipComplete;//helps ensure that object is unequipped before ending
        /// <summary>
        /// Set when the ability stops and reset on each start; equip events that arrive after it is
        /// set no longer move the object or mark it carried.
        /// </summary>
        public bool stoppingAbility;//determines whether to place the object on stop
        /// <summary>
        /// Real-time timestamp of the last accepted StartAbility call; both the restart lockout and
        /// the stop lockout measure one second from it.
        /// </summary>
        private float lastStart;
        public override bool IsConcurrent { get { return true; } }

        // Cache the component references and default values.
        public override void Awake()
        {
            base.Awake();

            m_PlayerInput = GetComponent<PlayerInput>();

            m_EquipIIAbility = GetAbility<EquipInventoryItem>();
            m_Equip = GetAbility<ForceEquip>();

            m_LookSource = m_CharacterLocomotion.LookSource; //should be the NPC or Player camera controller, this will be how object is moved
            // The look source may not be attached yet at Awake; OnAttachLookSource fills both
            // fields later.
            if (m_LookSource != null)
            {
                m_LookSourceTransform = m_LookSource.GameObject.transform;
            }

            // Both registrations are on this character and are removed in OnDestroy.
            EventHandler.RegisterEvent<bool>(m_GameObject, "OnCameraChangePerspectives", OnChangePerspectives);
            EventHandler.RegisterEvent<ILookSource>(m_GameObject, "OnCharacterAttachLookSource", OnAttachLookSource);

            m_PlayerInventory = m_GameObject.GetCachedComponent<PlayerInventory>();
            if (m_PlayerInventory)
            {
                // Registered as a global event, not on this character, and only when a
                // PlayerInventory exists; OnDestroy unregisters under the same condition.
                EventHandler.RegisterEvent("OnSave", OnSave);
            }
        }

        public override void Start()
        {
            base.Start();
            if (defaultItem != null)
            {
                // Equips defaultItem through ForceEquip at startup, not instantly; m_Equip has to
                // exist whenever defaultItem is set.
                m_Equip.ForceEquipItem(defaultItem, false);
            }
        }

        /// <summary>
        /// The LookSource has been attached to the CharacterLocomotion. Cache the reference and any specific fields that will be used each update.
        /// </summary>
        /// <param name="lookSource">The LookSource which was attached.</param>
        private void OnAttachLookSource(ILookSource lookSource)
        {
            m_LookSource = lookSource;

            // Keeps the transform in step with the source, clearing it as well when the source is
            // detached.
            if (m_LookSource != null)
            {
                m_LookSourceTransform = m_LookSource.GameObject.transform;
            }
            else
            {
                m_LookSourceTransform = null;
            }
        }

        #region start stop ab
        /// <summary>
        /// Checks the passed object instead of the stored m_Movable and, unlike the override below,
        /// does not reject an already active ability.
        /// </summary>
        public bool CanStartAbility(IMovable m_Movable)
        {
            if (!base.CanStartAbility() || waitingForUnequipComplete)
            {
                return false;
            }
            if (m_Movable == null || !m_Movable.CanStart(m_GameObject))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires a stored movable that accepts this character, no pending unequip and no running
        /// carry.
        /// </summary>
        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility() || waitingForUnequipComplete || IsActive)
            {
                return false;
            }
            if (m_Movable == null || !m_Movable.CanStart(m_GameObject))
            {
                return false;
            }
            return true;
        }

        public bool StartAbility(IMovable movebleObject, bool instantPosition, bool instantEquip)
        {
            // Refused while a carry runs, while an unequip is pending, or within one real-time
            // second of the last accepted start; for example, after a start at 10.0 s a call at
            // 10.6 s is refused and one at 11.1 s proceeds.
            if (IsActive || waitingForUnequipComplete || Time.realtimeSinceStartup - lastStart < 1f)
            {
                return false;
            }
            // The timestamp is taken before base.StartAbility, so a start the base class turns
            // down still begins a new one-second lockout.
            lastStart = Time.realtimeSinceStartup;
            // A different, still existing object held from before is discarded: its item goes back
            // to the player inventory as quantity 1 when eligible, and its GameObject is
            // destroyed.
            if (m_Movable != null && m_Movable != movebleObject && m_Movable.m_GameObject != null)
            {
                //could wait to destroy the object until it's drop ... for now, just get rid of it now
                if (m_PlayerInventory != null)
                {
                    BO bo = m_Movable.m_GameObject.GetComponent<BO>();
                    if (bo != null && bo.itemData != null && bo.itemData.Item != null && bo.CanAddToInventory)
                    {
                        m_PlayerInventory.ActiveInventory.Add(bo.itemData.Item, bo.itemData.Quality, 1);
                    }
                }
                Destroy(m_Movable.m_GameObject);
                m_Movable = null;
            }
            // Flags are reset for the new carry; isCarryingObject only becomes true again once the
            // equip completes.
            m_InstantEquip = instantEquip;
            this.instantPosition = instantPosition;
            isCarryingObject = false;
            stoppingAbility = false;
            // A movable equal to the stored one is kept; otherwise m_Movable is empty at this
            // point and takes the new object.
            if (m_Movable == null && movebleObject != null)
            {
                m_Movable = movebleObject;
                movable = movebleObject.m_GameObject;
            }

            m_Movable.IsFirstPerson = firstPersonView;
            return base.StartAbility();
        }

        /// <summary>
        /// Same as the three-argument form with a non-instant equip.
        /// </summary>
        public bool StartAbility(IMovable movebleObject, bool instantPosition)
        {
            return StartAbility(movebleObject, instantPosition, false);
        }

        public override bool AbilityWillStart()
        {
            return base.AbilityWillStart();
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            // Listeners are registered before the equip call so that events raised during that
            // call are also received.
            EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnAbilityWillEquipItem", OnAbilityWillEquipItem);
            EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnAbilityEquipItemComplete", OnAbilityEquipItemComplete);
            m_Equip.ForceEquipItem(m_Movable.m_Item, m_InstantEquip);

        }

        /// <summary>
        /// Invoked just before the item is equipped. Will start to move the object.
        /// </summary>
        /// <param name="item">The Item that will be equipped.</param>
        /// <param name="slotID">The Slot ID that the item will be equipped to.</param>
        private void OnAbilityWillEquipItem(Item item, int slotID)
        {
            // Events for other items are ignored and leave the listener registered; the first
            // match unregisters it, so the move starts once per carry.
            if (m_Movable != null && m_Movable.m_Item == item.ItemDefinition)
            {
                EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnAbilityWillEquipItem", OnAbilityWillEquipItem);
                // Skipped if the ability stopped before equipping began, so a stopped carry does
                // not start moving.
                if (!stoppingAbility)
                {
                    if (m_Movable.m_GameObject != null)
                    {
                        m_Movable.m_GameObject.SetActive(true);
                    }
                    m_Movable.StartMove(m_GameObject, instantPosition);
                }
            }
        }

        /// <summary>
        /// Invoked after the item is equipped.
        /// </summary>
        /// <param name="item">The Item that has been equipped.</param>
        /// <param name="slotID">The Slot ID that the item will be equipped to.</param>
        private void OnAbilityEquipItemComplete(Item item, int slotID)
        {
            // Only a match for the carried item's definition unregisters the listener and, unless
            // stopping, marks the object as carried, which CanStopAbility waits for.
            if (m_Movable != null && m_Movable.m_Item == item.ItemDefinition)
            {
                EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnAbilityEquipItemComplete", OnAbilityEquipItemComplete);
                if (!stoppingAbility)
                {
                    isCarryingObject = true;
                }
            }
        }
        #endregion



        #region apply position
        public override void ApplyPosition()
        {
            // After the item has been equipped the transform should be taken over by the MovableObject.
            base.ApplyPosition();
            // Nothing is moved while there is no movable or it is not moving.
            if (m_Movable == null || !m_Movable.isMoving)
            {
                return;
            }

            // The object follows the look source's position and its look direction each update.
            var position = m_LookSourceTransform.position;
            var rotation = m_LookSource.LookDirection(true);

            if (m_PlayerInput != null)
            {
                m_Movable.SnapToGrid = m_PlayerInput.GetButton("Change Speeds"); //hold Spacebar to snap to grid
            }

            m_Movable.MoveTo(position, rotation);
        }
        #endregion

        #region visual override
        /// <summary>
        /// Switches both the movable's state and the animator item state index, 9 with
        /// PlaceInProgress and 8 with PickupInProgress; the movable has to be a MovableCarry.
        /// </summary>
        public void SetPlaceMode(bool isPlace)
        {
            if (isPlace)
            {
                (m_Movable as MovableCarry).SetMoveState(MovableBase.MoveState.PlaceInProgress);
                SetItemStateIndexParameter(0, 9); // the value will determine the item state index in the animator
            }
            else
            {
                SetItemStateIndexParameter(0, 8);
                (m_Movable as MovableCarry).SetMoveState(MovableBase.MoveState.PickupInProgress);
            }
        }

        /// <summary>
        /// Sets the index to 9 when a spot is found; when it is not found, only an index of 9 is
        /// changed to 8 and any other value stays.
        /// </summary>
        public void OnFoundDisplaySpot(bool isFound)
        {
            if (isFound)
            {
                if (ItemStateIndex != 9)
                {
                    SetItemStateIndexParameter(0, 9); // the value will determine the item state index in the animator
                }
            }
            else
            {
                if (ItemStateIndex == 9)
                {
                    SetItemStateIndexParameter(0, 8);
                }
            }
        }

        /// <summary>
        /// Without an animator monitor nothing changes, including ItemStateIndex, so the stored
        /// index stays in step with what was sent.
        /// </summary>
        public void SetItemStateIndexParameter(int slot, int value)
        {
            if (m_AnimatorMonitor == null) { return; }
            ItemStateIndex = value;
            m_AnimatorMonitor.SetItemStateIndexParameter(slot, value);
        }
        #endregion

        #region stop ab
        /// <summary>
        /// Stopping is refused for one real-time second after the last start and afterwards until
        /// the equip completes; for example, a start at 10.0 s blocks stops until 11.0 s.
        /// </summary>
        public override bool CanStopAbility()
        {
            if (Time.realtimeSinceStartup - lastStart < 1f) //can't stop for 1 second
            {
                return false;
            }
            return base.CanStopAbility() && isCarryingObject;
        }

        public override void WillTryStopAbility()
        {
            base.WillTryStopAbility();
        }

        /// <summary>
        /// Remembered so OnUnequipFinished can report whether the carry ended by force, even when
        /// it finishes later in the unequip event.
        /// </summary>
        private bool m_ForceStopped;

        /// <summary>
        /// The ability has stopped running.
        /// <param name="force">Was the ability force stopped?</param>
        /// </summary>
        protected override void AbilityStopped(bool force)
        {
            m_ForceStopped = force;
            // Set before unequipping so that late equip events no longer move the object.
            stoppingAbility = true;
            if (m_Movable != null && m_Movable.m_Item != null)
            {
                // A normal stop waits for the unequip-complete event; if ForceUnequipItem returns
                // false, the listener is removed and the carry finishes right away.
                if (!force)
                {
                    waitingForUnequipComplete = true;
                    EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnAbilityUnequipItemComplete", OnAbilityUnequipItemComplete);
                    if (!m_Equip.ForceUnequipItem(m_Movable.m_Item, force))
                    {
                        EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnAbilityUnequipItemComplete", OnAbilityUnequipItemComplete);
                        OnUnequipFinished();
                    }
                }
                else
                {
                    // A forced stop unequips and finishes at once without waiting for the event.
                    m_Equip.ForceUnequipItem(m_Movable.m_Item, force);
                    OnUnequipFinished();
                }
            }
            else
            {
                // With no carried item there is nothing to unequip, so only the state is cleared
                // and no OnCarryStopped is raised.
                m_Movable = null;
                m_EquipIIAbility.equippedII = null;
                isCarryingObject = false;
            }
            base.AbilityStopped(force);
        }

        private void OnAbilityUnequipItemComplete(Item item, int slotID)
        {
            // Finishes only for the carried item's definition; the listener stays registered for
            // other items.
            if (m_Movable != null && m_Movable.m_Item == item.ItemDefinition)
            {
                OnUnequipFinished();
                EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnAbilityUnequipItemComplete", OnAbilityUnequipItemComplete);
            }
        }

        private void OnUnequipFinished()
        {
            // Raised before the movable is cleared so listeners such as DropAllObjects receive it
            // along with the force flag.
            EventHandler.ExecuteEvent(m_GameObject, "OnCarryStopped", m_Movable, m_ForceStopped);
            m_Movable.StopMove(m_GameObject, true); // Notify the object that it has finished moving.
            m_Movable = null;
            movable = null;
            m_EquipIIAbility.equippedII = null;
            isCarryingObject = false;
            waitingForUnequipComplete = false;
            // Resets the animator item state index to -1 once the carry ends.
            SetItemStateIndexParameter(0, -1);
        }

        #endregion

        private void OnChangePerspectives(bool firstPersonPerspective)
        {
            // Only affects carries started afterwards, since the value is copied in StartAbility.
            firstPersonView = firstPersonPerspective;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<bool>(m_GameObject, "OnCameraChangePerspectives", OnChangePerspectives);
            EventHandler.UnregisterEvent<ILookSource>(m_GameObject, "OnCharacterAttachLookSource", OnAttachLookSource);
            if (m_PlayerInventory)
            {
                EventHandler.UnregisterEvent("OnSave", OnSave);
            }

        }

        /// <summary>
        /// Writes, under this character's name and the same key each time, either the carried
        /// object's item with quantity 1 and its quality, or null when nothing eligible is carried,
        /// so an earlier entry is overwritten.
        /// </summary>
        private void OnSave()
        {
            if (m_PlayerInventory != null)
            {
                // IsDestroyed excludes a carried object that is already gone.
                if (m_Movable != null && m_Movable.m_GameObject != null && !m_Movable.m_GameObject.IsDestroyed())
                {
                    BO bo = m_Movable.m_GameObject.GetComponent<BO>();
                    if (bo != null && bo.itemData != null && bo.itemData.Item != null && bo.CanAddToInventory)
                    {
                        ASS.Save(m_GameObject.name, "eII", new InventoryItem(bo.itemData.Item, 1, bo.itemData.Quality));
                        return;
                    }
                }
                ASS.Save<InventoryItem>(m_GameObject.name, "eII", null);
            }
        }
    }
}
