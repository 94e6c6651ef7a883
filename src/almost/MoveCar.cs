/*
 * Drives a car along a chain of CarWaypoints. Each frame it records the flat angle to the current
 * waypoint and, once the car is in range, moves on to the next waypoint, which it hands to
 * CarAIControl as the steering target when both AI components are present.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

namespace almost
{
    public class MoveCar : MonoBehaviour
    {
        float speed;
        public CarWaypoint waypoint;
        ISMART ai;
        CarAIControl ai2;
        public float angle;
        private void Awake()
        {
            ai = GetComponent<ISMART>();
            ai2 = GetComponent<CarAIControl>();
            SetNextWaypoint(waypoint);
        }

        public void SetNextWaypoint(CarWaypoint waypoint)
        {
            this.waypoint = waypoint;
            speed = waypoint.maxSpeed;

            if (ai != null && ai2 != null)
            {
                ai2.SetTarget(waypoint.transform);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if(waypoint == null)
            {
                return;
            }
            //calculate the direction                        
            Vector3 dir = new Vector3(waypoint.transform.position.x, transform.position.y, waypoint.transform.position.z) - transform.position;
            // The direction uses the car's own height, so the angle ignores any vertical
            // difference.
            angle = Vector3.Angle(transform.forward, dir);

            // A sqrMagnitude below 5 means the car is within about 2.24 units, measured in 3D.
            if ((waypoint.transform.position - transform.position).sqrMagnitude < 5f)
            {
                SetNextWaypoint(GetNextWaypoint());
            }
        }

        CarWaypoint GetNextWaypoint()
        {
            return waypoint.GetNextWaypoint(null) as CarWaypoint;
        }
    }
}
