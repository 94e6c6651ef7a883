// Stand-in for Opsive's TrajectoryObject and Destructible: a thrown/fired object that keeps its launch values; the trajectory is recorded, not simulated, and Destructible's Destruct destroys the object.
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

        public virtual void Initialize(Vector3 velocity, Vector3 torque, GameObject originator) { m_Velocity = velocity; m_Torque = torque; m_Originator = originator; }
        public void SimulateTrajectory(GameObject originator, Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 torque) { m_Originator = originator; m_Velocity = velocity; m_Torque = torque; HasTrajectory = true; }
        public void ClearTrajectory() => HasTrajectory = false;
    }

    public class Destructible : TrajectoryObject
    {
        public virtual void Destruct(Vector3 hitPosition, Vector3 hitNormal)
        {
            EventHandler.ExecuteEvent(gameObject, "OnDestructibleDestruct", hitPosition, hitNormal);
            Destroy(gameObject);
        }
    }
}
