using UnityEngine;

namespace almost
{
    /// <summary>
    /// A rideable thing on water (the dolphin): a Driveable that DriveableUserControl steers,
    /// turning by steering and moving forward or back by accel on the water plane.
    /// </summary>
    public class DriveableShip : Driveable, IDriveableController
    {
        public float maxSpeed = 8f;
        public float turnSpeed = 60f;

        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            float dt = Time.fixedDeltaTime;
            transform.Rotate(0f, Mathf.Clamp(steering, -1f, 1f) * turnSpeed * dt, 0f);
            Vector3 velocity = transform.forward * Mathf.Clamp(accel, -1f, 1f) * maxSpeed;
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null)
            {
                velocity.y = body.velocity.y;
                body.velocity = velocity;
            }
            else
            {
                transform.position += velocity * dt;
            }
        }
    }
}
