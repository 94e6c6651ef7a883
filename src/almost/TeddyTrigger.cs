using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine;

namespace almost
{
    /// <summary>
    /// Sends a teddy, recognised by the onKilledEventID "ted", toward target and reports it saved
    /// after 5 seconds.
    /// </summary>
    public class TeddyTrigger : MonoBehaviour
    {
        public GameObject target;
        public TeddySpawner spawner;

        private readonly HashSet<GameObject> m_Pending = new HashSet<GameObject>();

        private void OnTriggerEnter(Collider other)
        {
            if(other.attachedRigidbody != null)
            {
                if (other.attachedRigidbody.GetComponent<NPCOnKilledEvent>() is NPCOnKilledEvent n && n)
                {
                    if(n.onKilledEventID == "ted")
                    {
                        n.GetComponent<BehaviorTree>().SetVariableValue("Target", target);

                        // The save fires on a timer whether or not the teddy reached target. A teddy
                        // is scheduled once and is only saved if it is still alive and active.
                        var teddy = n.gameObject;
                        if (m_Pending.Add(teddy))
                        {
                            SchedulerBase.Schedule(5, () =>
                            {
                                m_Pending.Remove(teddy);
                                if (n == null || teddy == null || !teddy.activeInHierarchy) return;
                                // A teddy already finished (made to explode) is not saved as well.
                                var sob = teddy.GetComponent<SpawnedObjectBase>();
                                if (sob != null && !sob.CanInteract(null)) return;
                                EventHandler.ExecuteEvent("OnTeddySaved");
                                spawner.OnTeddySaved(teddy);
                            });
                        }
                    }
                }
            }
        }

    }
}
