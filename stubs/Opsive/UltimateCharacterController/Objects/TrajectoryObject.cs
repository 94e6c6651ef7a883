// Stand-in for Opsive's TrajectoryObject and Destructible: a thrown/fired object that keeps its launch values and, once launched, flies under gravity until a ray along its path meets a collider; the drawn trajectory is only recorded; a Destructible damages what it hits and its Destruct destroys the object.
using Opsive.Shared.Events;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Objects
{
    public class TrajectoryObject : MonoBehaviour
    {
        protected GameObject m_Originator;
        protected Vector3 m_Velocity, m_Torque;

        public GameObject Originator => m_Originator;
        public Vector3 Velocity => m_Velocity;
        public bool HasTrajectory { get; private set; }

        protected bool m_InFlight;

        public virtual void Initialize(Vector3 velocity, Vector3 torque, GameObject originator) { m_Velocity = velocity; m_Torque = torque; m_Originator = originator; m_InFlight = true; }

        // Flies under gravity until its path meets a collider.
        protected virtual void Update()
        {
            if (!m_InFlight) return;
            m_Velocity += Physics.gravity * Time.deltaTime;
            var step = m_Velocity * Time.deltaTime;
            if (!Physics.Raycast(transform.position, step, out var hit, step.magnitude)) { transform.position += step; return; }
            transform.position = hit.point;
            m_InFlight = false;
            OnCollision(hit);
        }

        protected virtual void OnCollision(RaycastHit hit) { }
        public void SimulateTrajectory(GameObject originator, Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 torque) { m_Originator = originator; m_Velocity = velocity; m_Torque = torque; HasTrajectory = true; }
        public void ClearTrajectory() => HasTrajectory = false;
    }

    public class Destructible : TrajectoryObject
    {
        protected float m_DamageAmount, m_ImpactForce;

        public void InitializeDestructibleProperties(float damageAmount, float impactForce) { m_DamageAmount = damageAmount; m_ImpactForce = impactForce; }

        // Damages what it hits (and tells it of the impact), then is destroyed.
        protected override void OnCollision(RaycastHit hit)
        {
            var target = hit.collider.gameObject;
            var health = target.GetComponentInParent<Traits.Health>();
            if (health != null) health.Damage(m_DamageAmount, hit.point, m_Velocity.normalized, m_ImpactForce, m_Originator);
            EventHandler.ExecuteEvent<float, Vector3, Vector3, GameObject, object, Collider>(target, "OnObjectImpact", m_DamageAmount, hit.point, m_Velocity.normalized * m_ImpactForce, m_Originator, this, hit.collider);
            Destruct(hit.point, hit.normal);
        }

        public virtual void Destruct(Vector3 hitPosition, Vector3 hitNormal)
        {
            EventHandler.ExecuteEvent(gameObject, "OnDestructibleDestruct", hitPosition, hitNormal);
            Destroy(gameObject);
        }
    }
}
