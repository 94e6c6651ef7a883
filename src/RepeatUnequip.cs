/*
 * Collects at wake the EquipCategory abilities whose unequipOnButtonUp flag is set. If there are
 * none, it logs an error and turns itself off. It runs alongside other abilities, and
 * AbilityStarted stops it again at once.
 */
using System.Linq;
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.Shared.Events;

public class RepeatUnequip : Ability
{
	[Tooltip("The sensitivity for dropping the object.")]

	private EquipCategory[] m_EquipAbilities;

	public override void Awake() {
	
		base.Awake();

		m_EquipAbilities = this.GetAbilities<EquipCategory>();
        // Get all EquipCategory abilities that are set to unequip when the button is up.
        if (m_EquipAbilities != null) {
			// Because of this filter, a character whose EquipCategory abilities all lack the flag
			// also reaches the error branch below.
			m_EquipAbilities = m_EquipAbilities.ToList().FindAll(a => a.unequipOnButtonUp).ToArray();
        }
        if (m_EquipAbilities == null || m_EquipAbilities.Length == 0) {
            Debug.LogError("Error: No EquipCategory Abilities found.");
            Enabled = false;
        }
    }

	public override bool CanStartAbility() {

		if (!base.CanStartAbility())
			return false;

		return true;
	}

	protected override void AbilityStarted() {

		base.AbilityStarted();
		
		StopAbility();
	}

	public override bool IsConcurrent { get { return true; } }
}
