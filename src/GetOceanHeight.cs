/*
 * Each frame, gives the Swim ability a water surface position taken from the LuxWater_Height
 * singleton for this character's transform. Awake turns the ability off when the character has no
 * Swim ability.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.AddOns.Swimming;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.Shared.Events;

public class GetOceanHeight : Ability
{
	private Swim m_SwimAbility;
   
    public override bool IsConcurrent { get { return true; } }

   
    public override void Awake()
    {
        base.Awake();
        m_SwimAbility = GetAbility<Swim>();
        if (m_SwimAbility == null) {
            Enabled = false;
        }
    }

    public override void Update()
	{
		base.Update ();

		// The height is queried again on every update, so Swim follows the height returned for the
		// character's current position.
		m_SwimAbility.SetWaterSurfacePosition(Singleton<LuxWater_Height>.Instance.GetHeight(m_Transform));
	}  

}
