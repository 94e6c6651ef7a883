/*
 * Applies impact damage to objects that have a Health component on themselves or a parent, except
 * when that Health object is tagged Player, scaling both damage and force by the collision's
 * relative speed; NPCs that are hit are also announced through the global OnNPCHit event.
 */
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class DriveableCollision : MonoBehaviour
    {
        public float damageAmount = 1;
        public float strength = 1;
        public float maxForce;
        private Rigidbody rigid;
        private string playerTag = "Player";
        private void Awake()
        {
            rigid = GetComponent<Rigidbody>();
        }

        private void OnCollisionEnter(Collision collision)
        {
            var collider = collision.gameObject;
            Health health = collider.GetCachedParentComponent<Health>();
            Health parent = health;
            // The tag check is on the object carrying the Health component, not on the collider
            // that was touched.
            if (health != null && !parent.CompareTag(playerTag))
            {
                Vector3 hitPoint = collision.contacts[0].point;
                Vector3 position = collision.transform.position - transform.position;
                // Force is clamped but damage is not: at relative speed 10 with strength 1,
                // damageAmount 2 and maxForce 5, force is 5 and damage is 20.
                float force = Mathf.Clamp(collision.relativeVelocity.magnitude * strength, 0f, maxForce);
                parent.OnDamage(collision.relativeVelocity.magnitude * damageAmount, hitPoint, position, force, 5, 0f, gameObject, this, collision.collider);
                var ped = collider.GetCachedParentComponent<NPC>();
                if (ped != null)
                {
                    EventHandler.ExecuteEvent<NPC, Vector3, Vector3, float>("OnNPCHit", ped, hitPoint, position, force);
                }
            }
        }
    }
}
