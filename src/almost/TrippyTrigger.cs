/*
 * Base class for the trigger zones of a trippy event. Show toggles visibility and calls OnShow or
 * OnHide only when the state changes. A rigidbody tagged as the player entering the zone starts
 * the event unless it is a hint, then hides the zone. GetRandomPointInsideCollider picks spots for
 * subclasses to move to.
 */
using UnityEngine;

namespace almost
{
    public class TrippyTrigger : MonoBehaviour
    {
        public LayerMask layerMask;

        public bool IsShown { get; set; }
        public bool isHint;

        public string          playerTag = "Player";
        protected TrippyEvent trippyEvent;


        public void Show(TrippyEvent trippyEvent, bool isShow)
        {
            // Repeated calls with the same state do nothing, so trippyEvent is replaced only on a
            // change.
            if (isShow == IsShown) return;

            this.trippyEvent = trippyEvent;

            IsShown = isShow;
            if (isShow)
                OnShow();
            else
                OnHide();
        }


        protected virtual void OnTriggerEnter(Collider other)
        {
            // The tag is read from the attached rigidbody, so colliders without one are ignored.
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag))
            {
                // A hint hides without starting the event.
                if (!isHint) trippyEvent.StartEvent();
                Show(trippyEvent, false);
            }
        }

        public virtual void OnShow()
        {
            gameObject.SetActive(true);
        }

        public virtual void OnHide()
        {
        }


        public Vector3 GetRandomPointInsideCollider(BoxCollider boxCollider)
        {
            // Offsets span half the box size on each axis of its local space. For example, size
            // (4, 2, 6) gives ranges of ±2, ±1 and ±3.
            Vector3 extents = boxCollider.size / 2f;
            Vector3 point = new Vector3(
                Random.Range(-extents.x, extents.x),
                Random.Range(-extents.y, extents.y),
                Random.Range(-extents.z, extents.z)
            );

            var targetPos = boxCollider.transform.TransformPoint(point);


            // Casts down from 10 units above, over 50 units against layerMask and ignoring
            // triggers, to land the point on a surface. If nothing is hit, the unadjusted point is
            // returned.
            if (Physics.Raycast(targetPos + Vector3.up * 10f, Vector3.down, out var hit, 50f, layerMask,
                    QueryTriggerInteraction.Ignore))
            {
                return hit.point;
            }

            return targetPos;
        }
    }
}
