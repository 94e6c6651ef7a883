/*
 * Puts things that fall into this trigger back on the ground. A body with
 * UltimateCharacterLocomotion is lifted to height 56 above its current x and z, then snapped to
 * the nearest NavMesh point within 10 units if there is one, and any NavMeshAgent on it is warped
 * to the same spot. Any other body with a BO component is despawned if it is tagged Trash.
 * Otherwise it is stopped and dropped onto whatever raycastLayers hits below height 57.
 */
using Opsive.UltimateCharacterController.Character;
using UnityEngine;
using UnityEngine.AI;

namespace almost
{
    public class FallRespawner : MonoBehaviour
    {
        public LayerMask raycastLayers;
        private NavMeshHit hit;
        RaycastHit rhit;

        void OnTriggerEnter(Collider other)
        {
            // Colliders without a rigidbody are ignored, and components are looked up on the
            // rigidbody's object rather than on the collider's.
            if(other.attachedRigidbody != null)
            {
                UltimateCharacterLocomotion uCharacter = other.attachedRigidbody.GetComponent<UltimateCharacterLocomotion>();
                if(uCharacter != null)
                {
                    Vector3 newPos = other.transform.position;
                    // Only y changes, so the character comes back straight above the point where
                    // it fell.
                    newPos.y = 56;
                    if (NavMesh.SamplePosition(newPos, out hit, 10, NavMesh.AllAreas) )
                    {
                        newPos = hit.position;
                    }
                    // If no NavMesh point is found, the character is placed at height 56
                    // unchanged.
                    uCharacter.SetPosition(newPos);
                    // This looks for the agent on the character.
                    NavMeshAgent nva = uCharacter.GetComponent<NavMeshAgent>();
                    if (nva)
                    {
                        // Warp moves the agent's own position to match the moved character.
                        nva.Warp(newPos);
                    }
                    
                }
                else
                {
                    BO bo = other.attachedRigidbody.GetComponent<BO>();
                    if (bo != null)
                    {
                        if (bo.CompareTag("Trash"))
                        {
                            bo.Despawn();
                            return;
                        }
                        // Velocity is cleared so the object does not carry its fall speed after
                        // being moved.
                        other.attachedRigidbody.velocity = Vector3.zero;
                        other.attachedRigidbody.angularVelocity = Vector3.zero;
                        Vector3 newPos = other.attachedRigidbody.transform.position;
                        newPos.y = 57;
                        // The ray covers heights 57 down to 47; a hit places the object half a
                        // unit above the surface, and a miss leaves it at height 57.
                        if(Physics.Raycast(newPos, Vector3.down,out rhit, 10, raycastLayers))
                        {
                            other.attachedRigidbody.transform.position = rhit.point + Vector3.up * 0.5f;
                        }
                        else
                        {
                            other.attachedRigidbody.transform.position = newPos;
                        }

                    }
                }
            }

        }
    }
}
