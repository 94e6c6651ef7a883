/*
 * Pushes one street's speed limit, spawner spacing and intersection flag onto every CarWaypoint
 * beneath it, both in Awake and from the editor context menu.
 */
using UnityEngine;

namespace almost {
    public class StreetSettings : MonoBehaviour
    {
        public float maxSpeed = 40.0f;
        public float spawnerSpacing = 10.0f;
        public bool isIntersection;

        private void Awake()
        {
            ApplySettings();
        }

        [ContextMenu("ApplySettings")]
        private void ApplySettings()
        {
            // Inactive children are skipped, because GetComponentsInChildren returns active
            // components by default.
            CarWaypoint[] fetchedWaypoints = GetComponentsInChildren<CarWaypoint>();

            foreach (CarWaypoint wp in fetchedWaypoints)
            {
                wp.isIntersection = isIntersection;
                wp.maxSpeed = maxSpeed;
                wp.spawnerSpacing = spawnerSpacing;
            }

        }
    }
}
