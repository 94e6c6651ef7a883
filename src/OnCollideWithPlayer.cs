/*
 * Invokes its event once, on the first collision with a body tagged Player. Enabling the component
 * again re-arms it.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnCollideWithPlayer : MonoBehaviour
{
    bool isDone;
    public CallbackEvent onCollideEvent;//The event called

    void OnEnable() {
        isDone = false;
    }

    void OnCollisionEnter(Collision collision) {
        if (isDone)
            return;       

        // The tag is checked on the rigidbody's object, so colliders on children of the Player
        // body also count.
        if (collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.gameObject.CompareTag("Player")) {
            isDone = true;
            onCollideEvent.Invoke();
        }
    }

    /// <summary>
    /// This subclass lets the event be serialized and edited in the inspector.
    /// </summary>
    [System.Serializable]
    public class CallbackEvent : UnityEvent
    {

    }
}
