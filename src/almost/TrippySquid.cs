/*
 * Squid enemy driven by a behaviour tree. Setup faces the target, respawns in place, picks a
 * random speed, pause delay and mask, and fades in by tweening the dissolve clip from 1 to 0.
 * Pause applies after that squid's delay. Die reports the kill to the owning event. Despawn pauses
 * the tree and tweens the clip back to 1 before returning the squid to the event's pool.
 */
namespace almost {

    using AmazingAssets.AdvancedDissolve;
    using BehaviorDesigner.Runtime;
    using DG.Tweening;
    using Opsive.Shared.Game;
    using Opsive.UltimateCharacterController.Character;
    using Opsive.UltimateCharacterController.Character.Abilities;
    using Opsive.UltimateCharacterController.Traits;
    using PathologicalGames;
    using UnityEngine;
    using UnityEngine.AI;
    using Random = UnityEngine.Random;

    public class TrippySquid : MonoBehaviour {

        public BehaviorTree behaviorTree;
        public UltimateCharacterLocomotion locomotion;
        public Respawner respawner;
        public GameObject[] masks;

        private TrippyEventSquid trippyEvent;
        private GameObject target;
        private float pauseSpeed;
        private bool paused;
        private Renderer[] renderers;
        private float clipValue;

        public bool IsMoving { get { return locomotion.Moving; } }

        public void Awake() {
            // Inactive children are included, so each mask gets the dissolve value even when it is
            // hidden at Awake.
            renderers = GetComponentsInChildren<Renderer>(true);
        }

        public void Setup(TrippyEventSquid trippyEvent, GameObject target) {
            this.trippyEvent = trippyEvent;
            this.target = target;
            transform.LookAt(target.transform, Vector3.up);

            respawner.Respawn(transform.position, transform.rotation, false);

            // This is a delay in seconds (0.1 to 0.5) before a pause takes effect.
            pauseSpeed = Random.Range(0.1f, 0.5f);

            behaviorTree.SetVariableValue("speed", Random.Range(0.9f, 2f));
            behaviorTree.SetVariableValue("target", target);

            EnableMask();
            
            clipValue = 1;
            UpdateMaterials();
            // The fade-in takes 2 seconds after a random 0 to 1 second delay; each update pushes
            // the clip value to every renderer.
            DOTween.To(() => clipValue, x => clipValue = x, 0, 2f).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).SetDelay(Random.Range(0f, 1f));
        }

        private void EnableMask() {
            // Exactly one mask stays active; an empty array leaves nothing to toggle.
            var index = Random.Range(0, masks.Length);

            for (int i = 0; i < masks.Length; i++) {
                masks[i].SetActive(i == index);
            }
        }

        private void UpdateMaterials() {
            for (int i = 0; i < renderers.Length; i++) {
                // Renderer.material returns a per-renderer material instance, so each squid
                // dissolves on its own.
                AdvancedDissolveProperties.Cutout.Standard.UpdateLocalProperty(renderers[i].material, AdvancedDissolveProperties.Cutout.Standard.Property.Clip, clipValue);
            }
        }

        public void Pause(bool pause) {
            SchedulerBase.Schedule(pauseSpeed, () => {
                paused = pause;
                behaviorTree.SetVariableValue("pause", pause);
            });
        }

        public void Die() {
            trippyEvent.OnSquidKilled(this);
        }

        public void Despawn() {
            behaviorTree.SetVariableValue("pause", true);
            // The squid goes back to the event's pool only when the fade-out tween completes.
            DOTween.To(() => clipValue, x => clipValue = x, 1, 2f).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).OnComplete(() => {
                trippyEvent.pool.Despawn(transform);
            });
        }
    }
}
