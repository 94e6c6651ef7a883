/*
 * Holds a reference to an Interactable that is taken from the same GameObject on Awake and can be
 * replaced afterward through SetInteractable, which may point it at another object's component.
 */
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class InteractableProxy : MonoBehaviour
    {
        public Interactable interactable { get; set; }

        private void Awake()
        {
            interactable = gameObject.GetComponent<Interactable>();
        }

        public void SetInteractable(Interactable interactable)
        {
            this.interactable = interactable;
        }
    }
}
