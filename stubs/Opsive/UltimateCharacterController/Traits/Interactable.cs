// Stand-in for Opsive's Interactable and its target/message interfaces: the interactable forwards CanInteract/Interact to its targets.
using System.Linq;
using Opsive.Shared.Events;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Traits
{
    public interface IInteractableTarget
    {
        bool CanInteract(GameObject character);
        void Interact(GameObject character);
    }

    public interface IInteractableMessage
    {
        string AbilityMessage();
    }

    public class Interactable : MonoBehaviour
    {
        [SerializeField] protected int m_ID;
        [SerializeField] protected MonoBehaviour[] m_Targets = new MonoBehaviour[1];

        public int ID { get => m_ID; set => m_ID = value; }
        public MonoBehaviour[] Targets { get => m_Targets; set => m_Targets = value; }
        IInteractableTarget[] Live => m_Targets.OfType<IInteractableTarget>().Where(t => (t as Object) != null).ToArray();

        public bool CanInteract(GameObject character) { var targets = Live; return targets.Length > 0 && targets.All(t => t.CanInteract(character)); }

        public void Interact(GameObject character)
        {
            foreach (var t in Live) t.Interact(character);
            EventHandler.ExecuteEvent(gameObject, "OnInteractableHasInteracted");
        }

        public string AbilityMessage() => Live.OfType<IInteractableMessage>().Select(m => m.AbilityMessage()).FirstOrDefault(m => !string.IsNullOrEmpty(m)) ?? string.Empty;
    }
}
