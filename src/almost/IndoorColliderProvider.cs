/*
 * Publishes this object's collider as the indoor collider. On Awake it broadcasts the collider
 * once, and it answers later GetIndoorCollider requests until it is destroyed.
 */
using UnityEngine;

namespace almost
{
    public class IndoorColliderProvider : MonoBehaviour
    {
        public Collider collider;

        private void Awake()
        {
            // Falls back to a Collider on the same object when none is assigned.
            if (collider == null) collider = GetComponent<Collider>();
            Opsive.Shared.Events.EventHandler.RegisterEvent<IndoorColliderReceiver>("GetIndoorCollider", GetCollider);
            // Receivers already listening get the collider now; receivers added later ask through
            // GetIndoorCollider.
            Opsive.Shared.Events.EventHandler.ExecuteEvent<Collider>("AssignIndoorCollider", collider);
        }

        private void GetCollider(IndoorColliderReceiver colliderReceiver)
        {
            colliderReceiver.AssignCollider(collider);
        }

        private void OnDestroy()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent<IndoorColliderReceiver>("GetIndoorCollider", GetCollider);
        }
    }
}
