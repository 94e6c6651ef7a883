/*
 * Reparents a TV canvas received through the AddTV event under parentCanvas and scales it
 * uniformly, listening only while enabled.
 */
using UnityEngine;
using Opsive.Shared.Events;
namespace almost
{
    public class TVMonitor : MonoBehaviour
    {
        public Transform parentCanvas;
        protected void OnEnable()
        {
            EventHandler.RegisterEvent<Transform,float>("AddTV", AddCanvas);
        }
        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<Transform, float>("AddTV", AddCanvas);
        }
        private void AddCanvas(Transform tvCanvas,float scale)
        {
            // Assigning parent keeps the world position; the scale is then overwritten, so 0.5
            // gives (0.5, 0.5, 0.5).
            tvCanvas.parent = parentCanvas;
            tvCanvas.localScale = Vector3.one*scale;
        }
    }
}
