/*
 * Homing missile for the squid event. SetTarget stores the event and target, plays the launch
 * sound and keeps a handle to the looping rocket sound. Each frame it moves at speed units per
 * second toward a point one unit above the target and faces it. Within 0.2 units it kills the
 * target, stops the loop, shows a pooled explosion for 3 seconds and returns itself to the pool.
 */
namespace almost {

    using DarkTonic.MasterAudio;
    using Opsive.Shared.Game;
    using Opsive.UltimateCharacterController.Traits;
    using UnityEngine;

    public class TrippySquidMissle : MonoBehaviour {

        public float speed;

        private TrippyEventSquid trippyEvent;
        private Transform target;
        private PlaySoundResult rocketSound;

        public void SetTarget(TrippyEventSquid trippyEvent, Transform target) {
            this.trippyEvent = trippyEvent;
            this.target = target;
            MasterAudio.PlaySound3DFollowTransformAndForget("squidShoot", transform);
            rocketSound = MasterAudio.PlaySound3DFollowTransform("rocketLoop", transform);
        }

        // Update is called once per frame
        public void Update() {
            if (target != null) {
                transform.position = Vector3.MoveTowards(transform.position, target.position + Vector3.up, speed * Time.deltaTime);
                transform.LookAt(target.position + Vector3.up);
                // The 0.2 threshold avoids needing an exact hit, since MoveTowards can land
                // exactly on the point only when speed is large enough.
                if (Vector3.Distance(transform.position, target.position + Vector3.up) < 0.2f) {
                    KillTarget();
                }
            }
        }
        private void KillTarget() {
            target.gameObject.GetCachedComponent<Health>()?.Die(Vector3.zero, Vector3.zero, gameObject);
            // Clearing the target before despawning keeps Update from running KillTarget again.
            target = null;
            if (rocketSound != null && rocketSound.ActingVariation != null) {
                rocketSound.ActingVariation.Stop(false, false);
            }
            MasterAudio.PlaySound3DAtTransformAndForget("squidImpact", transform);
            // The explosion is spawned and scheduled to return to the same pool after 3 seconds.
            trippyEvent.pool.Despawn(trippyEvent.pool.Spawn("squidExplosion", transform.position, transform.rotation), 3f);
            trippyEvent.pool.Despawn(transform);
        }

        public void OnDisable() {
            // A pooled missile keeps no stale target while disabled; SetTarget must be called
            // again after it is reused.
            target = null;
        }
    }
}
