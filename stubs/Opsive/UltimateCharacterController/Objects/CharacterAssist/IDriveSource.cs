// Stand-in for Opsive's IDriveSource and AbilityIKTarget: what a drivable object tells the Drive ability, and an IK target marker.
using UnityEngine;

namespace Opsive.UltimateCharacterController.Objects.CharacterAssist
{
    public interface IDriveSource
    {
        GameObject GameObject { get; }
        Transform Transform { get; }
        Transform DriverLocation { get; }
        GameObject Character { get; }
        string UseMessage { get; }
        int AnimatorActionID { get; }
        void EnterVehicle(GameObject character);
        void EnteredVehicle(GameObject character);
        void ExitVehicle(GameObject character);
        void ExitedVehicle(GameObject character);
    }

    public class AbilityIKTarget : MonoBehaviour
    {
        [SerializeField] protected float m_InterpolationDuration = 0.1f;
        public float InterpolationDuration { get => m_InterpolationDuration; set => m_InterpolationDuration = value; }
    }
}
