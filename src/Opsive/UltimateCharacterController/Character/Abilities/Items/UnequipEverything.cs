using almost;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities.Items
{
	/// <summary>
	/// Unequips all of the equipped items.
	/// </summary>
	[DefaultStartType(AbilityStartType.ButtonDown)]
	[DefaultInputName("Toggle Category Equip")]
	[AllowDuplicateTypes]
	public class UnequipEverything : EquipSwitcher
	{
		private InventoryBase inventory;
		private ForceEquip[] forceEquip;
		private UnequipInventoryItem unequipItem;

		private bool m_Forced;

		public override void Start()
		{
			base.Start();

			inventory = m_GameObject.GetCachedComponent<InventoryBase>();
			// Indexed by slot below: forceEquip[i] handles inventory slot i, so abilities must be
			// ordered to match the slots.
			forceEquip = GetAbilities<ForceEquip>();
			unequipItem = GetAbility<UnequipInventoryItem>();
		}

		// Can the ability be started?
		public override bool CanStartAbility()
		{
			// Always startable; whether anything gets unequipped is decided in AbilityStarted.
			return true;
		}

		public void StartAbility(bool force)
		{
			m_Forced = force;
			base.StartAbility();
		}

		/// <summary>
		/// The ability has started.
		/// </summary>
		protected override void AbilityStarted()
		{
			base.AbilityStarted();

			// When the inventory unequip ability runs, only slot 1 is additionally force
			// unequipped; otherwise every slot with a ForceEquip is cleared.
			if (unequipItem.CanStartAbility() || m_Forced)
			{
				unequipItem.StartAbility(true, true);

				var item = inventory.GetActiveItem(1);
				if (item)
				{
					forceEquip[1].ForceUnequipItem(item, true);
				}
			}
			else
			{
				for (int i = 0; i < forceEquip.Length; ++i)
				{
					var item = inventory.GetActiveItem(i);
					if (item)
					{
						forceEquip[i].ForceUnequipItem(item, true);
					}
				}
			}


			// One-shot: the ability stops itself in the same call it starts.
			base.StopAbility();
		}

		/// <summary>
		/// Stops the ability.
		/// </summary>
		protected override void AbilityStopped(bool force)
		{
			// Cleared before the base stop so a later plain start is not treated as forced.
			m_Forced = false;

			base.AbilityStopped(force);
		}

		/// <summary>
		/// Remove all on death called.
		/// </summary>
		/// <param name="position">The position of the death.</param>
		/// <param name="force">The force of the death.</param>
		/// <param name="attacker">The GameObject that killed the agent.</param>
		protected override void OnDeath(Vector3 position, Vector3 force, GameObject attacker)
		{
		}
	}
}
