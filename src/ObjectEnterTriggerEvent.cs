/*
 * On any trigger entry, fires the named event with the entering GameObject as its argument. The
 * event goes to eventTarget when one is set, and globally otherwise.
 */
using Opsive.Shared.Events;
using UnityEngine;

public class ObjectEnterTriggerEvent : MonoBehaviour
{
    public string eventName;
    public GameObject eventTarget;
    private void OnTriggerEnter(Collider other) {
        
        
        if (eventTarget != null) {
            EventHandler.ExecuteEvent(eventTarget, eventName, other.gameObject);    
        }
        else {
            EventHandler.ExecuteEvent(eventName, other.gameObject);    
        }
        
        
    }
}
