/*
 * Turns a TV on and allows interaction only while the player is inside this trigger. On start, the
 * TV's canvas is given the main camera and the TV gets fresh data and is switched off.
 */
using UnityEngine;

namespace almost
{
    public class HotTubTVTrigger : MonoBehaviour
    {
        public TVObject tv;
        string playerTag = "Player";

        // Start is called before the first frame update
        void Start()
        {
            tv.canvas.worldCamera = Camera.main;

            tv.tvData = new TVData();
            tv.TurnTVOn(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            // The tag is read from the attached rigidbody rather than the collider, so any
            // collider of a tagged body counts, and colliders with no rigidbody are ignored.
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag))
            {
                tv.TurnTVOn(true);
                tv.AllowInteract = true;
            }
        }
        private void OnTriggerExit(Collider other)
        {
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag))
            {
                tv.AllowInteract = false;
                tv.TurnTVOn(false);
            }
        }
    }
}
