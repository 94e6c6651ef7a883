/*
 * Keeps the capsule colliders of the listed cloths in step with the NPC-tagged colliders currently
 * inside this trigger. Each enter or exit event adds a collider to the shared list or removes it.
 * After each change, the whole list is pushed to the cloths as a fresh array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class ClothTrigger : MonoBehaviour
    {
        public Cloth[] cloths;

        string playerTag = "Player";
        string npcTag = "NPC";

        public List<CapsuleCollider> colliders = new List<CapsuleCollider>();

        private void OnTriggerEnter(Collider other)
        {
            // The Contains check stops a collider that enters twice from being listed twice.
            if(other.CompareTag(npcTag) && !colliders.Contains(other as CapsuleCollider))
            {
                colliders.Add(other as CapsuleCollider);

                AssignColliders();
            }
        }
        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag(npcTag) && colliders.Contains(other as CapsuleCollider))
            {
                colliders.Remove(other as CapsuleCollider);

                AssignColliders();
            }
        }

        public void AssignColliders()
        {
            // A new array is built on each call, so the cloths match the list as it stands now; an
            // empty list leaves them with no capsule colliders.
            CapsuleCollider[] capsuleColliders = colliders.ToArray();

            for(int i = 0; i < cloths.Length; i++)
            {
                // Every cloth is handed the same array built above.
                cloths[i].capsuleColliders = capsuleColliders;
            }
        }
    }
}
