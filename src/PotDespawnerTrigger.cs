/*
 * Busted, unpicked pots that enter this trigger are despawned ten seconds later through Opsive's
 * Scheduler.
 */
using UnityEngine;
using Opsive.Shared.Game;

public class PotDespawnerTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        var pot = other.GetComponent<almost.PotObject>();
        if (pot != null && pot.IsBusted && !pot.IsPickedUp)
        {
            Scheduler.Schedule(10f, () =>
            {
                // Checked again because the pot may be destroyed or picked up during the delay.
                if (pot != null && !pot.IsPickedUp)
                {
                    pot.Despawn();
                }
            });
        }
    }
}
