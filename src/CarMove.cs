using UnityEngine;

/// <summary>
/// Drives a car body the way CarAI calls it: a speed, a reverse flag (negative backs up), a brake
/// share and a steering share of m_MaximumSteerAngle. The car turns like a bicycle: yaw rate is
/// speed * tan(steer angle) / wheel base.
/// </summary>
public class CarMove : MonoBehaviour
{
    public float m_MaximumSteerAngle = 25f;
    public float m_WheelBase = 2.5f;
    Rigidbody body;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    public void Move(float speed, float reverse, float brake, float steering)
    {
        float velocity = speed * (reverse < 0 ? -1f : 1f) * (1f - Mathf.Clamp01(brake));
        float steerAngle = Mathf.Clamp(steering, -1f, 1f) * m_MaximumSteerAngle;
        float dt = Time.fixedDeltaTime;
        transform.Rotate(0f, velocity * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / m_WheelBase * Mathf.Rad2Deg * dt, 0f);
        Vector3 v = transform.forward * velocity;
        if (body != null)
        {
            v.y = body.velocity.y;
            body.velocity = v;
        }
        else
        {
            transform.position += v * dt;
        }
    }
}
