/*
 * Three character helpers built around the object currently held by the CarryObject ability, read
 * through its m_Movable field. AddWeedToBong is a Behavior Designer task that refills a carried
 * BongObject and waits until it has finished packing. DieV2 drops the carried object, or puts it
 * into the player inventory, when the die ability is about to start. AddToInventory is a
 * concurrent item ability that starts UnequipInventoryItem and then stops itself at once.
 */
namespace almost
{
    using BehaviorDesigner.Runtime.Tasks;
    using Opsive.Shared.Game;
    using UnityEngine;

    [TaskCategory("Weed")]
    [TaskDescription("Add weed to bong if a bong/vape is equipped, does nothing for joints")]
    public class AddWeedToBong : Action
    {
		public SharedInventoryItem weedInventoryItem;
		public bool instantAdd;

		private Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion locomotion;
		private CarryObject ability;
		private BongObject bong;

		public override void OnStart()
		{
			base.OnStart();
			if (locomotion == null)
			{
				locomotion = gameObject.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
				ability = locomotion.GetAbility<CarryObject>();

			}

			// The bong is looked up again on every start, so a run that begins with nothing
			// carried sets it to null and OnUpdate returns Success straight away.
			if (ability.m_Movable != null)
			{
				bong = ability.m_Movable.m_GameObject.GetCachedComponent<BongObject>();
			}
			else
			{
				bong = null;
			}

		}
		public override TaskStatus OnUpdate()
		{
            if (bong != null)
            {
				// While nothing is left, the add call is issued on each such tick and the task
				// stays Running. Once ConsumableRemaining is above zero, the task waits for
				// finishedPacking before it succeeds.
				if (bong.ConsumableRemaining <= 0)
				{
					Debug.Log("Adding weed to bong");
					if (!instantAdd)
					{
						bong.AddItem(weedInventoryItem.Value);
					}
					else
					{
						bong.AddItemInstant(weedInventoryItem.Value);

					}
					return TaskStatus.Running;
				}
				else
				{
					if (bong.finishedPacking)
						return TaskStatus.Success;
					else
						return TaskStatus.Running;
				}
            }

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
			
		}

	}

	public class DieV2 : Opsive.UltimateCharacterController.Character.Abilities.Die
	{
		public bool addObjectToInventory;
		private CarryObject m_CarryObjectAbility;
		private PlayerInventory m_PlayerInventory;

		public override void Awake()
		{
			m_CarryObjectAbility = GetAbility<CarryObject>();
			m_PlayerInventory = m_GameObject.GetCachedComponent<PlayerInventory>();
			base.Awake();
		}

		public override bool AbilityWillStart()
		{
			// The carried object is released only when the base die ability agrees to start. A
			// refused start leaves it held.
			if (base.AbilityWillStart())
			{
				DropObjects();
				return true;
			}
			return false;
		}

		private void DropObjects()
		{
			Debug.LogError("Droppin object " + m_CarryObjectAbility.m_Movable?.m_GameObject);
			if (m_CarryObjectAbility.m_Movable != null)
			{
				var movable = m_CarryObjectAbility.m_Movable;
				// Without the flag or an inventory, the object is dropped with physics. Otherwise
				// the item from its BO component is added with a quantity of 1, and the GameObject
				// is destroyed even when it has no BO.
				if (!addObjectToInventory || m_PlayerInventory == null)
					(movable as MovableCarry).DropWithPhysics(true);
				else
                {
					var bo = movable.m_GameObject.GetCachedComponent<BO>();
					if (bo != null)
						m_PlayerInventory.ActiveInventory.Add(bo.itemData.Item, bo.itemData.Quality, 1);

					Object.Destroy((movable as MovableCarry).m_GameObject);
				}

				// Clearing m_Movable stops CarryObject from still pointing at the dropped or
				// destroyed object.
				m_CarryObjectAbility.m_Movable = null;
			}
			
		}
	}

	public class AddToInventory : Opsive.UltimateCharacterController.Character.Abilities.Items.ItemAbility
	{
		private CarryObject m_CarryObjectAbility;
		private UnequipInventoryItem m_EquipIIAbility;

		public override void Awake()
		{
			base.Awake();

			m_CarryObjectAbility = GetAbility<CarryObject>();
			m_EquipIIAbility = GetAbility<UnequipInventoryItem>();
			
            if (m_CarryObjectAbility == null)
            {
				Debug.LogError("Error: CarryObject ability must be added to use DropObject.");
				Enabled = false;
			}
		}

		public override bool CanStartAbility()
		{
			if (!base.CanStartAbility())
			{
				return false;
			}

			// The ability starts only when something is carried, that object reports isMoving, and
			// CarryObject is able to stop.
			if (m_CarryObjectAbility.m_Movable == null || !m_CarryObjectAbility.m_Movable.isMoving || !m_CarryObjectAbility.CanStopAbility())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The ability has started.
		/// </summary>
		protected override void AbilityStarted()
		{
			// The unequip ability starts, and then StopAbility ends this ability within the same
			// start call.
			base.AbilityStarted();
			m_EquipIIAbility.StartAbility();
			StopAbility();
		}


		public override bool IsConcurrent => true;
	}
}
