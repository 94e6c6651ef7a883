// Stand-in for Opsive's Respawner/CharacterRespawner: Respawn moves the object to its spawn (the given pose, or the pose it had in Awake), restores its health and raises "OnRespawn".
using Opsive.Shared.Events;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Character;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Traits
{
    /// <summary>
    /// Nothing here reacts to death, so a respawn happens only when Respawn is called; Opsive's
    /// Respawner can also schedule a respawn when the object dies.
    /// </summary>
    public class Respawner : StateBehavior
    {
        protected Vector3 m_StartPosition;
        protected Quaternion m_StartRotation = Quaternion.identity;

        public Vector3 StartPosition { get => m_StartPosition; set => m_StartPosition = value; }
        public Quaternion StartRotation { get => m_StartRotation; set => m_StartRotation = value; }

        protected override void Awake() { base.Awake(); m_StartPosition = transform.position; m_StartRotation = transform.rotation; }

        public void Respawn() => Respawn(m_StartPosition, m_StartRotation, true);

        public virtual void Respawn(Vector3 position, Quaternion rotation, bool transformChange)
        {
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            if (transformChange)
            {
                var locomotion = GetComponent<UltimateCharacterLocomotion>();
                if (locomotion != null) locomotion.SetPositionAndRotation(position, rotation);
                else { transform.position = position; transform.rotation = rotation; }
            }
            GetComponent<Health>()?.Revive();
            EventHandler.ExecuteEvent(gameObject, "OnRespawn");
        }
    }

    public class CharacterRespawner : Respawner
    {
        public override void Respawn(Vector3 position, Quaternion rotation, bool transformChange)
        {
            var locomotion = GetComponent<UltimateCharacterLocomotion>();
            if (locomotion != null) locomotion.Alive = true;
            base.Respawn(position, rotation, transformChange);
        }
    }
}
