// Stand-in for Opsive's CameraController/CameraControllerHandler and ViewType: the camera is the character's look source; view types are recorded, nothing is rendered.
using System;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Camera.ViewTypes;
using Opsive.UltimateCharacterController.Character;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Camera
{
    public class CameraController : StateBehavior, ILookSource
    {
        [SerializeField] protected GameObject m_Character;
        [SerializeField] protected float m_LookDirectionDistance = 100f;

        public GameObject Character { get => m_Character; set => InitializeCharacter(value); }
        public Type ActiveViewType { get; private set; }
        public bool FirstPersonPerspective { get; private set; }

        public void InitializeCharacter(GameObject character)
        {
            if (m_Character != null) EventHandler.ExecuteEvent<ILookSource>(m_Character, "OnCharacterAttachLookSource", null);
            m_Character = character;
            if (character != null) EventHandler.ExecuteEvent<ILookSource>(character, "OnCharacterAttachLookSource", this);
        }

        public void SetViewType(Type viewType, bool immediateTransition)
        {
            ActiveViewType = viewType;
            // Here the perspective depends only on whether the view type's namespace contains
            // FirstPerson, while the real controller reads the view type's own first-person flag.
            var firstPerson = viewType != null && viewType.Namespace != null && viewType.Namespace.Contains("FirstPerson");
            if (firstPerson == FirstPersonPerspective) return;
            FirstPersonPerspective = firstPerson;
            if (m_Character != null) EventHandler.ExecuteEvent(m_Character, "OnCameraChangePerspectives", firstPerson);
        }

        public GameObject GameObject => gameObject;
        public Transform Transform => transform;
        public float LookDirectionDistance => m_LookDirectionDistance;
        public float Pitch => transform.eulerAngles.x;
        public Vector3 LookPosition() => transform.position;
        public Vector3 LookPosition(bool characterLookPosition) => transform.position;
        public Vector3 LookDirection(bool characterLookDirection) => transform.forward;
        /// <summary>
        /// Every LookDirection overload here ignores its arguments and returns the camera's
        /// forward, whereas the real controller aims toward its look target using the layer mask
        /// and recoil.
        /// </summary>
        public Vector3 LookDirection(Vector3 lookPosition, bool characterLookDirection, int layerMask, bool includeRecoil) => transform.forward;
        public Vector3 LookDirection(Vector3 lookPosition, bool characterLookDirection, int layerMask, bool includeRecoil, bool includeMovementSpread) => transform.forward;
    }

    public class CameraControllerHandler : StateBehavior { }
}

namespace Opsive.UltimateCharacterController.Camera.ViewTypes
{
    [Serializable]
    public abstract class ViewType : StateObject { }
}
