/*
 * Makes the SchoolChild in child chase the player. When a rigidbody tagged playerTag enters the
 * trigger, the component stores it as target, starts SeekRoutine and raises a "ShowError" warning
 * event. SeekRoutine passes the target position to child every 0.1 seconds until the target is
 * cleared or about 20 seconds pass, then releases child after a random pause of 1 to 3 seconds.
 * Meanwhile Update checks the distance to target each frame; within one unit, KillTarget plays an
 * attack sound and starts the player's Drown ability.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.AddOns.Swimming;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace almost
{
    public class SharkBrain : MonoBehaviour
    {
        public string playerTag = "Player";
        public SchoolChild child;
        public Transform target;

        private Vector3 origPos;
        private float chaseTime;
        private void Start()
        {
            origPos = transform.position;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Checks the attached rigidbody's tag rather than the collider's, so any child
            // collider of a tagged body counts as the player.
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag))
            {
                // Stopping any running routine first matters when the player re-enters during the
                // release pause of an earlier chase: without it, that older routine's
                // ClearActiveTarget would cancel the new chase.
                StopAllCoroutines();
                target = other.attachedRigidbody.transform;
                StartCoroutine("SeekRoutine");
                Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowError", "WARNING: A SHARK IS COMING FOR 'YO NUTS!");
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag))
            {
                target = null;
            }
        }

        private IEnumerator SeekRoutine()
        {
            chaseTime = 0;
            // chaseTime grows by 0.1 per pass, so the cap of 20 allows about 200 passes, roughly
            // 20 seconds. Leaving the trigger or a kill nulls target and ends the loop early.
            while (target != null && chaseTime<20f)
            {
                child.SetActiveTarget(target.position);
                chaseTime += 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
            
            yield return new WaitForSeconds(Random.Range(1f, 3f));
            child.ClearActiveTarget();
        }

        private void Update()
        {
            if(target==null)
                return;
            else if ((target.position - transform.position).sqrMagnitude<1)
            {
                KillTarget();
            }
        }

        private void KillTarget()
        {
            MasterAudio.PlaySound3DAtTransformAndForget("sharkAttack",transform);
            UltimateCharacterLocomotion player = target.gameObject.GetCachedComponent<UltimateCharacterLocomotion>();
            if (player != null)
            {
                Drown drown = player.GetAbility<Drown>();            
                drown?.StartAbility();
            }
            // Clearing target stops Update from killing again and ends the chase loop at its next
            // check.
            target = null;
        }
    }
}
