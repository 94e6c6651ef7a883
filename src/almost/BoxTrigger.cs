/*
 * Trigger volume that tells the assigned roll step to drop its joint whenever a collider carrying
 * a JointObject component enters it.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using DG.Tweening;
using Opsive.UltimateCharacterController.Inventory;

namespace almost
{
    public class BoxTrigger : MonoBehaviour
    {
        public RollStep step;

        void OnTriggerEnter(Collider other)
        {
            if(other.GetComponent<JointObject>()!= null)
            {
                step.DropJoint();
            }
        }
    }
}
