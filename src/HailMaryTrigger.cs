/*
 * Fires the assigned dialogue trigger with the player's transform when a collider whose attached
 * rigidbody is tagged "Player" enters while this object is active.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class HailMaryTrigger : MonoBehaviour
{
    public DialogueSystemTrigger dt;
    private void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody != null)
        {
            if (other.attachedRigidbody.CompareTag("Player"))
            {
                if (gameObject.activeInHierarchy)
                {
                    dt.OnUse(other.attachedRigidbody.transform);
                }
            }
        }
    }
}
