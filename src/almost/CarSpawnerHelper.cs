/*
 * A trigger that, when a vehicle-tagged rigidbody collider leaves it, raises "DespawnCar" with the
 * rigidbody's object so CarSpawner returns that object to its pool.
 */
using UnityEngine;
using Opsive.Shared.Events;


namespace almost {
    public class CarSpawnerHelper : MonoBehaviour
    {
        private string carTag = "Vehicle";

        private void OnTriggerExit(Collider other)
        {
            if (other.attachedRigidbody != null && other.CompareTag(carTag))
            {
                EventHandler.ExecuteEvent<GameObject>("DespawnCar", other.attachedRigidbody.gameObject);
            }
        }
    }
}
