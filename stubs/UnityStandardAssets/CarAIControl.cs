// Stand-in for Standard Assets' CarAIControl: keeps its target and driving flag; the car is not driven.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarAIControl : MonoBehaviour
    {
        [SerializeField] Transform m_Target;
        [SerializeField] bool m_Driving;
        public Transform Target => m_Target;
        public bool Driving => m_Driving;

        public void SetTarget(Transform target)
        {
            m_Target = target;
            m_Driving = true;
        }
    }
}
