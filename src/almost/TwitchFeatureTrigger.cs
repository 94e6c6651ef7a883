/*
 * Switches a feature set on when a rigidbody tagged "Player" enters this trigger collider while
 * the Twitch client is connected, and off on exit unless leaveEnabledOnExit is set.
 */
using UnityEngine;

namespace almost
{
    public class TwitchFeatureTrigger : MonoBehaviour
    {
        public TwitchFeatureSet featureSet;
        public bool leaveEnabledOnExit;
        string playerTag = "Player";

        void OnTriggerEnter(Collider other)
        {
            // The tag is read from the attached rigidbody, so colliders without one are ignored
            // and any collider under the player's rigidbody counts.
            if(other.attachedRigidbody != null)
            {
                if(other.attachedRigidbody.CompareTag(playerTag))
                {
                    if(Singleton<Twitcher>.Instance.IsConnected)
                    {
                        featureSet.EnableFeatures(true);
                    }
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
            if(!leaveEnabledOnExit)
            {
                if(other.attachedRigidbody != null)
                {
                    if(other.attachedRigidbody.CompareTag(playerTag))
                    {
                        // Skipping an already-off set avoids a second disable and another
                        // "FeatureSetChanged" broadcast.
                        if(featureSet.IsEnabled)
                        {
                            featureSet.EnableFeatures(false);
                        }
                    }
                }
            }
        }
    }
}
