/*
 * Forwards the OnBoot event, which carries a computer and the character using it, to HighOS.Boot,
 * and listens only while enabled.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class PCMonitor : MonoBehaviour
    {
        public HighOS highOS;
        protected void OnEnable()
        {
            EventHandler.RegisterEvent<Computer, GameObject>("OnBoot", OnBoot);
        }
        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<Computer, GameObject>("OnBoot", OnBoot);
        }
        private void OnBoot(Computer pc,GameObject character)
        {
            highOS.Boot(pc,character);
        }
    }
}
