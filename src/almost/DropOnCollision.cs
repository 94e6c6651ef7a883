/*
 * Lets a body drop once a rigidbody tagged with colliderTag hits it, then removes this component
 * so the release happens only once.
 */
using Opsive.UltimateCharacterController.Items;
using UnityEngine;

namespace almost
{
    public class DropOnCollision : MonoBehaviour
    {
        public string colliderTag = "Player";

        void OnCollisionEnter(Collision collision)
        {
            if (collision.rigidbody != null)
            {
                Debug.Log("surfboard collided with " + collision.gameObject.tag);

                if (collision.rigidbody.CompareTag(colliderTag))
                {
                    GetComponent<Rigidbody>().isKinematic = false;
                    GetComponent<Rigidbody>().useGravity = true;
                    // Only this component is destroyed, not the GameObject, so the released body
                    // stays in the scene and keeps falling.
                    Object.Destroy(this);
                }

            }
        }
    }
}
