/*
 * Contract for adding and removing event listeners on a target GameObject.
 */
using UnityEngine;

namespace almost
{
    public interface IEventListener
    {
        void RegisterListeners(GameObject targetObject);
        void UnregisterListeners(GameObject targetObject);
    }
}
