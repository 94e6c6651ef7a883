/*
 * Takes over the camera as a concurrent, automatic ability, gliding it toward a target transform
 * and then back. On start it saves the camera pose and switches off the camera controller and its
 * handler, so only this ability moves the camera. Each LateUpdate then eases the camera toward the
 * target, or back to the saved pose once the target is cleared. The camera controller comes from
 * the look-source attach event, so the ability can only start after that event has supplied one.
 */
using almost;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Character;
using System;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    [DefaultStartType(AbilityStartType.Automatic)]
    [DefaultStopType(AbilityStopType.Automatic)]
    public class LookAtObject : Ability
    {
        [Tooltip("Should the ability use the aim assist target?")]
        [SerializeField] protected bool m_UseAimAssistTarget;
        [Tooltip("Specifies the target transform if the aim assist target is not used.")]
        [SerializeField] protected Transform m_Target;
        [Tooltip("HowFast shit moves.")]
        [SerializeField] protected float m_Speed;


        private CameraController cameraController;
        private CameraControllerHandler cameraControllerHandler;
        private Action onTargetReached;

        public override bool IsConcurrent => true;
        public Transform Target { get => m_Target; set
            {
                // A transform that carries an ILookAtTarget component is swapped for that
                // component's LookAtTarget transform. Null or any other transform is stored as
                // given.
                if (value != null && value.GetComponent<ILookAtTarget>() is ILookAtTarget lookAtTarget) { m_Target = lookAtTarget.LookAtTarget; }
                else { m_Target = value; }
            } }

        private Vector3 position;
        private Quaternion rotation;

        /// <summary>
        /// Starts nothing by itself: setting Target lets CanStartAbility pass on the next automatic
        /// start check, and the callback runs once on arrival.
        /// </summary>
        public void StartAbility(Transform target, Action onReachedTarget)
        {
            onTargetReached = onReachedTarget;
            Target = target;
        }

        public override void Awake()
        {
            base.Awake();

            // The look source will change so a event is used.
            EventHandler.RegisterEvent<ILookSource>(m_GameObject, "OnCharacterAttachLookSource", OnAttachLookSource);
        }

        private void OnAttachLookSource(ILookSource lookSource)
        {
            // Clearing the controller makes CanStartAbility fail until another look source is
            // attached.
            if (lookSource == null)
            {
                cameraController = null;
                return;
            }

            cameraController = lookSource as CameraController;
            cameraControllerHandler = lookSource.GameObject.GetCachedComponent<CameraControllerHandler>();
        }

        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }

            return cameraController != null && Target != null;
        }
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            Main.Instance.DisableInput(true);

            // This pose is where LateUpdate returns the camera after Target is set to null.
            position = cameraController.transform.position;
            rotation = cameraController.transform.rotation;

            // Both are switched off so they do not overwrite the camera transform this ability
            // lerps each frame.
            cameraControllerHandler.enabled = false;
            cameraController.enabled = false;
        }
        public override void LateUpdate()
        {
            base.LateUpdate();
            if (Target != null)
            {
                // Lerping by m_Speed * deltaTime covers a fraction of the remaining gap each
                // frame, so the camera eases in without landing exactly. For example, speed 5 at
                // 60 fps covers about 8% per frame.
                cameraController.transform.position = Vector3.Lerp(cameraController.transform.position, Target.position, m_Speed * Time.deltaTime);
                cameraController.transform.rotation = Quaternion.Lerp(cameraController.transform.rotation, Target.rotation, m_Speed * Time.deltaTime);
                if (onTargetReached != null)
                {
                    // Arrival means within 0.1 units and 1 degree. The callback is cleared after
                    // it runs so it fires only once.
                    if (Vector3.Distance(cameraController.transform.position, Target.position) < 0.1f &&
                        Quaternion.Angle(cameraController.transform.rotation, Target.rotation) < 1f)
                    {
                        onTargetReached();
                        onTargetReached = null;
                    }
                }
            }
            else
            {
                cameraController.transform.position = Vector3.Lerp(cameraController.transform.position, position, m_Speed * Time.deltaTime);
                cameraController.transform.rotation = Quaternion.Lerp(cameraController.transform.rotation, rotation, m_Speed * Time.deltaTime);
            }
        }

        public override bool CanStopAbility()
        {
            // Stopping waits until the target is cleared and the camera is back within 0.01 units
            // of the saved position. Rotation is not checked.
            return Target == null && Vector3.Distance(cameraController.transform.position, position) < 0.01f;
        }

        public override void WillTryStopAbility()
        {
            base.WillTryStopAbility();
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            // A pending arrival callback is dropped if the ability stops before the target is
            // reached.
            onTargetReached = null;

            DisableInput(false);

            cameraControllerHandler.enabled = true;
            cameraController.enabled = true;
        }

        private void DisableInput(bool isDisable)
        {
            // The event argument is inverted, so DisableInput(false) sends true and re-enables
            // gameplay input.
            EventHandler.ExecuteEvent(m_GameObject, "OnEnableGameplayInput", !isDisable);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<ILookSource>(m_GameObject, "OnCharacterAttachLookSource", OnAttachLookSource);
        }
    }
}
