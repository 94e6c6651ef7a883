/*
 * Base behaviour for objects a TimedSpawner places. Setup parents the object to its spawn
 * location, or to the spawner when the location is null, applies the local offsets, activates it
 * and marks the location taken. The object finishes once, either through player interaction or,
 * with useTrigger, through a rigidbody tagged triggerTag. OnDone then frees the location and
 * reports to the spawner's OnObjectDone. Setup resets isDone, so a pooled object starts fresh on
 * reuse.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class SpawnedObjectBase : MonoBehaviour, IInteractableTarget, IInteractableMessage
    {

        public Vector3 positionOffset;
        public Vector3 rotationOffset;
        protected TimedSpawner manager;
        protected RandomSpawnLocation location;
        public string interactMessage;

        public string triggerTag = "Player";
        public bool useTrigger;
        protected bool isDone;

        public virtual void Setup(TimedSpawner manager, RandomSpawnLocation location)
        {
            isDone = false;
            this.manager = manager;
            this.location = location;

            // Both offsets are local to the parent chosen here, so a prefab sits the same way at
            // any location.
            transform.parent = location ? location.transform : manager.transform;
            transform.localPosition = positionOffset;
            transform.localRotation = Quaternion.Euler(rotationOffset);
            gameObject.SetActive(true);

            if (location != null)
            {
                location.IsTaken = true;
            }
        }

        public virtual void OnDone()
        {
            // Repeat calls return here, so the location is freed and the spawner notified at most
            // once per Setup.
            if (isDone)
            {
                return;
            }

            isDone = true;


            if (location != null)
            {
                location.IsTaken = false;
            }

            if (manager != null)
            {
                manager.OnObjectDone(this);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (useTrigger)
            {
                if (other.attachedRigidbody != null)
                {
                    // The tag is read from the collider's attached rigidbody, not from the
                    // collider itself.
                    if (other.attachedRigidbody.CompareTag(triggerTag))
                    {
                        if (!isDone)
                        {
                            OnDone();
                        }
                    }
                }
            }
        }



        public bool CanInteract(GameObject character)
        {
            return !isDone;
        }

        public void Interact(GameObject character)
        {
            OnDone();
        }

        public string AbilityMessage()
        {
            return interactMessage;
        }

        void GetPositionOffset()
        {
            positionOffset = transform.localPosition;
        }
        void AssignToInteractable()
        {
            gameObject.GetComponent<Interactable>().Targets[0] = this;
        }
    }
}
