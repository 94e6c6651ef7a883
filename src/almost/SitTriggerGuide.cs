/*
 * Seats an NPC guide on the linked Driveable, either a preassigned target once at start or the
 * first NPCGuide entering the trigger while no character drives.
 */
using Opsive.Shared.Utility;
using Opsive.UltimateCharacterController.Objects;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    public class SitTriggerGuide : MonoBehaviour
    {
        public Driveable drivable;
        public GameObject target;
        private void Start()
        {
            if (drivable == null)
                drivable = GetComponent<Driveable>();
            if(target!=null)
                target.GetComponent<NPC>().SitDown(drivable.gameObject);
        }
        
        private void OnTriggerEnter(Collider other)
        {
            // An assigned target disables trigger seating entirely.
            if (target != null)
                return;
            if (drivable.Character != null)
                return;
            var terribleguy = other.gameObject.GetCachedParentComponent<NPCGuide>();
            if (terribleguy != null)
            {
                terribleguy.SitDown(drivable.gameObject);
            }

        }
    }
}
