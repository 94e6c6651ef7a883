/*
 * Runs one monster body through its whole life: it dissolves into view, takes hits, hurts the
 * player on contact, and then either falls apart as a ragdoll or dissolves away. A single clip
 * value drives the dissolve shader on every child renderer. DOTween animates that value and calls
 * UpdateMaterials on each step. The owning MonsterObject receives the death notice from OnImpact
 * and is despawned at the end of either exit path. OnDeath and OnEnd share the isDone flag, so
 * whichever of them runs first is the only exit that happens.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class MonsterBody : MonoBehaviour
    {
        /// <summary>
        /// Hit points for this body; each impact subtracts its amount, so a single hit of 20 or
        /// more kills it.
        /// </summary>
        private float health = 20;
        public Animator animator;
        public Rigidbody[] rigidbodies;
        public Vector3 posOffset;
        public Vector3 rotOffset;
        public float scale;
        private Renderer[] renderers;
        private float clipValue;
        public MonsterObject monsterObject;
        private bool isDone;
        /// <summary>
        /// Time of the last contact damage. Start sets it five seconds ahead, which holds back the
        /// first contact hit.
        /// </summary>
        private float lastHit;

        public void Awake()
        {
            // Collected once here. UpdateMaterials changes every one of these renderers, including
            // those on ragdoll parts that are later unparented.
            renderers = GetComponentsInChildren<Renderer>();
            // Impacts reach this body through the shared event system, keyed on this GameObject,
            // rather than through a direct call; OnDestroy removes the same registration.
            EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnImpact);
        }
        private void Start()
        {
            // Starts fully clipped (invisible) so the tween below reveals the body from nothing.
            clipValue = 1;
            UpdateMaterials();
            lastHit = Time.realtimeSinceStartup + 5;
            // Dissolves the body in: the clip value falls from 1 to 0 over 2 seconds after a 0.5
            // second delay, and the materials are pushed on every step and once more at the end.
            DOTween.To(() => clipValue, x => clipValue = x, 0, 2).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).SetDelay(0.5f);
        }
        private void OnImpact(float amount, Vector3 position, Vector3 direction, GameObject attacker, object weapon, Collider hitCollider)
        {
            animator.SetTrigger("Hit");
            health -= amount;
            // Any further hit after health reaches zero also lands here and calls OnDeath again.
            if (health <= 0)
            {
                monsterObject.OnDeath();
            }
        }
        public void OnDeath()
        {
            // Guard shared with OnEnd: once either has started the fade-out, later calls do
            // nothing.
            if (isDone)
            {
                return;
            }
            isDone = true;
            // Turning the animator off and freeing the rigidbodies turns the posed body into a
            // ragdoll. Unparenting lets each part fall on its own.
            animator.enabled = false;
            for (int i = 0; i < rigidbodies.Length; i++)
            {
                rigidbodies[i].transform.SetParent(null);
                rigidbodies[i].isKinematic = false;
                rigidbodies[i].useGravity = true;
            }
            // The fade out starts after a random 3 to 5 second wait so the ragdoll is visible
            // first. Unlike OnEnd, completion destroys the freed parts rather than this object.
            DOTween.To(() => clipValue, x => clipValue = x, 1, 2).OnUpdate(UpdateMaterials).OnComplete(DestroyBodies).SetDelay(Random.Range(3f, 5f));
        }
        void DestroyBodies()
        {
            for (int i = 0; i < rigidbodies.Length; i++)
            {
                // Parts may already have been destroyed elsewhere, so each one is checked before
                // Destroy.
                if (rigidbodies[i] != null && rigidbodies[i].gameObject != null)
                {
                    Destroy(rigidbodies[i].gameObject);
                }
            }
            monsterObject.Despawn();
        }
        /// <summary>
        /// Quiet removal used when the event ends: no ragdoll, just a fade out after a random 0 to
        /// 3 second wait, so a group of bodies vanishes at staggered times. Then this object is
        /// destroyed and the monster is despawned.
        /// </summary>
        public void OnEnd()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            DOTween.To(() => clipValue, x => clipValue = x, 1, 2).OnUpdate(UpdateMaterials).OnComplete(() =>
            {
                Destroy(gameObject);
                monsterObject.Despawn();
            }).SetDelay(Random.Range(0f, 3f));
        }

        private void UpdateMaterials()
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // Reading .material gives each renderer its own material instance, so this body's
                // clip value does not change other bodies that share the same asset.
                AmazingAssets.AdvancedDissolve.AdvancedDissolveProperties.Cutout.Standard.UpdateLocalProperty(renderers[i].material, AmazingAssets.AdvancedDissolve.AdvancedDissolveProperties.Cutout.Standard.Property.Clip, clipValue);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            var health = other.gameObject.GetCachedParentComponent<Health>();
            // Damage happens at most once per two seconds. Because Start pushed lastHit five
            // seconds ahead, no contact damage happens until about seven seconds after Start.
            if (health != null && Time.realtimeSinceStartup - lastHit > 2)
            {
                MasterAudio.PlaySound3DFollowTransformAndForget("monsterAttack1", transform);
                MasterAudio.PlaySound3DFollowTransformAndForget("monsterAttack2", transform);
                lastHit = Time.realtimeSinceStartup;
                // Deals a fixed 25 damage at the point on the other collider nearest this body, in
                // the direction from the body toward the hit object.
                health.OnDamage(25, other.ClosestPoint(transform.position), other.transform.position - transform.position, 0, 5, 0, this.gameObject, this, other);
            }
        }

        private void OnDestroy()
        {
            // Removes the handler registered in Awake, so impact events stop calling into this
            // destroyed component.
            EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnImpact);
        }
    }
}
