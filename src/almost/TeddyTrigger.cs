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

        private void OnTriggerEnter(Collider other)
        {
            if(other.attachedRigidbody != null)
            {
                if (other.attachedRigidbody.GetComponent<NPCOnKilledEvent>() is NPCOnKilledEvent n && n)
                {
                    if(n.onKilledEventID == "ted")
                    {
                        n.GetComponent<BehaviorTree>().SetVariableValue("Target", target);

                        // The save fires on a timer whether or not the teddy reached target, and a
                        // second entry schedules it again.
                        SchedulerBase.Schedule(5, () =>
                        {
                            EventHandler.ExecuteEvent("OnTeddySaved");
                            spawner.OnTeddySaved(n.gameObject);
                        });
                    }
                }
            }
        }

    }
}
