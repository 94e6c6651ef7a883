/*
 * A concurrent ability through which a character uses a target object. StartAbility(target) first
 * sends "OnKeepUsing" false to any previous target. If the character has MoveTowards and the
 * target has non-AI move locations, it hands the reachable ones, with this ability, to
 * MoveTowards. With none reachable it raises "ShowError", and with no locations or no MoveTowards
 * it starts at once. Starting sends "OnKeepUsing" true and "OnInteract", and switches the camera
 * to FreeLook for an IUsableObject asking for it. Stopping switches back to Combat and clears the
 * target.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using Opsive.UltimateCharacterController.SurfaceSystem;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Traits.Damage;
using Opsive.UltimateCharacterController.Utility;
using Opsive.UltimateCharacterController.Camera.ViewTypes;
using Opsive.UltimateCharacterController.FirstPersonController.Camera.ViewTypes;
using System.Linq;
using UnityEngine;
using almost;

public class UseObject : Ability
{
    public override bool IsConcurrent => true;
    Camera camera;

    public override bool CanStartAbility()
    {
        // Always true, so none of the base start conditions apply.
        return true;
    }

    public override void Awake()
    {
        base.Awake();
    }

    GameObject m_Target;

    public void StartAbility(GameObject target)
    {
        // Tells a target still in use that it is being left before the new one replaces it.
        if (m_Target != null)
        {
            EventHandler.ExecuteEvent<GameObject, bool>(m_Target, "OnKeepUsing", m_GameObject, false);
        }

        m_Target = target;

        if(GetAbility<MoveTowards>() is MoveTowards moveTowards)
        {
            // AI-only locations are excluded before anything else is checked.
            MoveTowardsLocation[] locations = m_Target.GetCachedComponents<MoveTowardsLocation>().Where((x) => { return !(x is MoveTowardsAILocation); }).ToArray();
            if(locations.Length > 0)
            {
                // Plain locations are always kept; use locations are kept only while
                // CanMoveTowards holds.
                locations = locations.Where((x) => !(x is MoveTowardsUseLocation) || (x as MoveTowardsUseLocation).CanMoveTowards).ToArray();

                if(locations.Length > 0)
                {
                    moveTowards.StartMoving(locations, this);
                }
                else
                {
                    EventHandler.ExecuteEvent<string>("ShowError", "Path to object is blocked!");
                }
            }
            else
            {
                StartAbility();
            }
        }
        else
        {
            StartAbility();
        }
    }

    // Starts the ability.
    protected override void AbilityStarted()
    {
        EventHandler.ExecuteEvent<GameObject, bool>(m_Target, "OnKeepUsing", m_GameObject, true);

        EventHandler.ExecuteEvent<GameObject, GameObject>(m_GameObject, "OnInteract", m_GameObject, m_Target);

        // With no camera found, it returns before the "UpdateActions" event and
        // base.AbilityStarted run.
        camera = UnityEngineUtility.FindCamera(m_GameObject);
        if (camera == null)
        {
            return;
        }

        if(m_Target != null)
        {
            IUsableObject usable = m_Target.GetCachedComponent<IUsableObject>();
            if(usable != null)
            {
                if (usable.freeLook)
                {
                    camera.GetComponent<CameraController>().SetViewType(typeof(FreeLook), false);
                }
            }
        }

        EventHandler.ExecuteEvent(m_GameObject, "UpdateActions");
        // The base start runs only after the target, character and camera have been updated.
        base.AbilityStarted();
    }

    // Stops the ability.
    protected override void AbilityStopped(bool force)
    {
        // The target is told it is no longer used before the reference is cleared.
        if (m_Target != null)
        {
            EventHandler.ExecuteEvent<GameObject, bool>(m_Target, "OnKeepUsing", m_GameObject, false);
        }

        if (m_Target != null)
        {
            IUsableObject usable = m_Target.GetCachedComponent<IUsableObject>();
            if (usable != null)
            {
                if (usable.freeLook)
                {
                    // Uses the camera cached at start to return the view to Combat.
                    camera.GetComponent<CameraController>().SetViewType(typeof(Combat), false);
                }
            }
        }

        // Cleared so the next StartAbility(target) does not send the release event to this object
        // again.
        m_Target = null;

        base.AbilityStopped(force);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
