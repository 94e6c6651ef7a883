/*
 * A floating label that copies a target transform's position and rotation each frame and shows
 * text the target sends through an event registered on that target object.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class ClipboardText : MonoBehaviour
    { 
        public Text text;
        public Transform target { get; set; }

        /// <summary>
        /// Setup must run before this object is destroyed, since OnDestroy unregisters from target.
        /// The attach event fires after registering, so a reply can reach SetMessage.
        /// </summary>
        public void Setup(Transform t)
        {
            target = t;
            EventHandler.RegisterEvent<string>(target.gameObject, "SetClipboardMessage", SetMessage);
            EventHandler.ExecuteEvent(target.gameObject, "OnClipboardAttached");
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<string>(target.gameObject, "SetClipboardMessage", SetMessage);
        }

        public void SetMessage(string message)
        {
            text.text = message;
        }

        /// <summary>
        /// LateUpdate runs after Update, so the label follows movement made in the same frame.
        /// </summary>
        private void LateUpdate()
        {
            if (target != null)
            {
                transform.position = target.position;
                transform.rotation = target.rotation;
            }
        }
    }
}
