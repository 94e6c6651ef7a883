// Stand-in for Opsive's CharacterMonitor (UI): keeps the character it is attached to.
using UnityEngine;

namespace Opsive.UltimateCharacterController.UI
{
    public class CharacterMonitor : MonoBehaviour
    {
        [SerializeField] protected GameObject m_Character;
        public GameObject Character { get => m_Character; set => m_Character = value; }
        public virtual void AttachCharacterManual(GameObject character) => m_Character = character;
    }
}
