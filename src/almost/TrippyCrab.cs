/*
 * A crab spawned by the crab event that fades in on Init and fades out on death or when the event
 * ends. The fade level is clipValue, tweened with DOTween and written into every child renderer's
 * material on each tween step. On death it reports to the event once the fade begins, and the
 * event despawns it and may drop a reward. When the event ends, OnEnd starts a fade and asks the
 * event to despawn it.
 */
using DarkTonic.MasterAudio;
using Rewired;
using Opsive.UltimateCharacterController.Networking.Game;
using Opsive.UltimateCharacterController.StateSystem;
using Opsive.UltimateCharacterController.Traits.Items;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;
using Behavior = BehaviorDesigner.Runtime.Behavior;
using Opsive.Shared.Events;
using Opsive.Shared.Utility;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Networking.Character;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Camera;
using UnityEngine.EventSystems;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Items;
using Opsive.Shared.Input;
using DG.Tweening;
using Opsive.UltimateCharacterController.Traits.AbilityEffects;
using BehaviorDesigner.Runtime;
using AmazingAssets.AdvancedDissolve;

namespace almost
{
    public class TrippyCrab : MonoBehaviour
    {
        public BehaviorTree behaviorTree;
        public CharacterRespawner respawner;
        TrippyEventCrabs crabEvent;
        public Renderer[] renderers;
        bool isDone;
        float clipValue = 0f;
        void Awake()
        {
            // The listener is tied to the object's lifetime rather than its enabled state, and is
            // removed only in OnDestroy.
            EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnImpact);
            // The renderers are cached once here, and UpdateMaterials writes to each of them.
            renderers = GetComponentsInChildren<Renderer>();
        }
        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnImpact);
        }
        /// <summary>
        /// Respawns the character at its current pose, points the behaviour tree's Attacker
        /// variable at the player, and fades in from 1 to 0 over 3 seconds. isDone is cleared so
        /// that an instance reused by the pool can die again.
        /// </summary>
        public void Init(TrippyEventCrabs trippyEvent, GameObject player)
        {
            crabEvent = trippyEvent;
            isDone = false;
            respawner.Respawn(transform.position, transform.rotation, false);
            behaviorTree.SetVariableValue("Attacker", player);
            clipValue = 1f;
            // Applying 1 at once keeps the crab from showing with its previous clip value before
            // the tween's first update.
            UpdateMaterials();
            DOTween.To(() => clipValue, x => clipValue = x, 0, 3).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials);
        }

        void UpdateMaterials()
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // Reading Renderer.material gives each renderer its own material instance, so one
                // crab's dissolve does not change other crabs.
                AdvancedDissolveProperties.Cutout.Standard.UpdateLocalProperty(renderers[i].material, AdvancedDissolveProperties.Cutout.Standard.Property.Clip, clipValue);
            }
        }
        void OnImpact(float amount, Vector3 position, Vector3 direction, GameObject attacker, object weapon, Collider hitCollider)
        {
        }
        public void OnDeath(Vector3 position, Vector3 direction, GameObject attacker)
        {
            // Repeated death calls are ignored after the first one.
            if (isDone)
            {
                return;
            }
            isDone = true;
            MasterAudio.PlaySound3DAtTransformAndForget("crab hit", transform);
            // Fades out over 2 seconds after a 1-second delay. OnStart fires after that delay, so
            // OnCrabDead, which despawns with a 2-second delay, lines up with the fade.
            DOTween.To(() => clipValue, x => clipValue = x, 1, 2).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).SetDelay(1).OnStart(() => { crabEvent.OnCrabDead(this); });

        }
        public void OnEnd()
        {
            // DespawnCrab runs from OnStart, as soon as the 3-second fade begins.
            DOTween.To(() => clipValue, x => clipValue = x, 1, 3).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).OnStart(() => { crabEvent.DespawnCrab(this); });
        }
    }
}
