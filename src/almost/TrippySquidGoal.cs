/*
 * Goal zone for the squid event. Setup links the event and shows the zone with its guards fully
 * visible. Show(false) stops the particles, dissolves the guards over 2 seconds after a 1 second
 * delay, then deactivates the object. A player entering reports OnPlayerReached, and a
 * squid-tagged collider reports its parent TrippySquid.
 */
namespace almost {

    using AmazingAssets.AdvancedDissolve;
    using DG.Tweening;
    using Opsive.Shared.Game;
    using UnityEngine;
    using UnityEngine.AI;

    public class TrippySquidGoal : MonoBehaviour {

        public ParticleSystem particles;
        public GameObject guards;
        public string playerTag = "Player";
        public string npcTag = "Squid";

        private Renderer[] renderers;
        private TrippyEventSquid trippyEvent;
        private float clipValue;

        private void Awake() {
            // Only the guards' renderers are collected, and only active ones at Awake, because no
            // includeInactive flag is passed.
            renderers = guards.GetComponentsInChildren<Renderer>();
        }

        public void Setup(TrippyEventSquid trippyEvent) {
            this.trippyEvent = trippyEvent;
            Show(true);
        }
        public void Show(bool isShow) {
            if (isShow) {
                gameObject.SetActive(isShow);
                particles.Play();
                // A clip of 0 shows the guards at once, undoing any earlier fade.
                clipValue = 0;
                UpdateMaterials();
            } else {
                particles.Stop();
                DOTween.To(() => clipValue, x => clipValue = x, 1, 2f).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).OnComplete(() => {
                    gameObject.SetActive(isShow);
                }).SetDelay(1);
            }
        }

        private void OnTriggerEnter(Collider other) {
            // The player check runs first and returns, so a player collider never goes on to the
            // squid check.
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag)) {
                trippyEvent.OnPlayerReached();
                return;
            }
            if (other.CompareTag(npcTag)) {
                var squid = other.gameObject.GetCachedParentComponent<TrippySquid>();
                if (squid != null) {
                    trippyEvent.OnSquidReached(squid);
                }
            }
        }

        private void UpdateMaterials() {
            for (int i = 0; i < renderers.Length; i++) {
                AdvancedDissolveProperties.Cutout.Standard.UpdateLocalProperty(renderers[i].material, AdvancedDissolveProperties.Cutout.Standard.Property.Clip, clipValue);
            }
        }
    }
}
