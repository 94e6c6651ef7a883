/*
 * Hides each renderer listed by the character's LANBEVIA.FPSMaterialController while the ability
 * runs, and shows them again when it stops. Awake looks the controller up once, so it must be on
 * the same object before the ability starts.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Game;
using Opsive.Shared.Input;

public class DisableRenderers : Ability
{
	private LANBEVIA.FPSMaterialController fpsMaterialController;
	
	public override bool IsConcurrent { get { return true; } }

    public override void Awake()
	{	
		base.Awake();
		fpsMaterialController = m_GameObject.GetCachedComponent<LANBEVIA.FPSMaterialController>();
	}   

	protected override void AbilityStarted() {

		base.AbilityStarted();

		foreach (LANBEVIA.RendererEntry re in fpsMaterialController.renderers) {
			re.renderer.enabled = false;
		}
	}

	protected override void AbilityStopped(bool force)
	{
		base.AbilityStopped(force);

		foreach (LANBEVIA.RendererEntry re in fpsMaterialController.renderers) {
			re.renderer.enabled = true;
		}
	}

}
