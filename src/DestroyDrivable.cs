/*
 * Once a character exits the drivable, the code waits a random time within timeRange and spawns a
 * pooled explosion that despawns after 10 seconds. It then plays the "explosion" sound at the
 * object. 0.15 seconds later it deactivates the object or, when isDestroy is set, destroys it.
 * Entering the drivable again cancels whichever scheduled step is pending. Both listeners are
 * registered in Start and removed in OnDestroy.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using PathologicalGames;
using UnityEngine;

public class DestroyDrivable : MonoBehaviour
{
    public GameObject explosion;
    public Transform explodePos;

    public Vector2 timeRange;
    public bool isDestroy = false;

    SpawnPool pool;
    ScheduledEventBase scheduled;
    ScheduledEventBase scheduled2;

    void Start()
    {
        EventHandler.RegisterEvent(gameObject, "OnExitedDriveable", OnExit);
        EventHandler.RegisterEvent(gameObject, "OnEnteredDriveable", OnEnter);

        // Requires a pool named "Particles" to be registered with PoolManager by the time Start
        // runs.
        pool = PoolManager.Pools["Particles"];
    }

    void OnExit()
    {
        // timeRange.x is the minimum delay and timeRange.y the maximum; for example, (5, 10) gives
        // a float delay between 5 and 10 seconds.
        scheduled = SchedulerBase.Schedule(Random.Range(timeRange.x, timeRange.y), () =>
        {
            Transform trans = pool.Spawn(explosion, explodePos.position, explodePos.rotation);
            pool.Despawn(trans, 10f);
            
            MasterAudio.PlaySound3DAtTransformAndForget("explosion", transform);

            // Reassigning scheduled here lets OnEnter still cancel the 0.15 second removal after
            // the explosion has already fired.
            scheduled = SchedulerBase.Schedule(0.15f, () =>
            {
                if (!isDestroy)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
            });
        });
    }

    void OnEnter()
    {
        if (scheduled != null)
        {
            SchedulerBase.Cancel(scheduled);
        }

        if (scheduled2 != null)
        {
            SchedulerBase.Cancel(scheduled2);
        }
    }

    /// <summary>
    /// Unregisters the same delegates registered in Start, so no handler outlives the object.
    /// </summary>
    void OnDestroy()
    {
        EventHandler.UnregisterEvent(gameObject, "OnExitedDriveable", OnExit);
        EventHandler.UnregisterEvent(gameObject, "OnEnteredDriveable", OnEnter);
    }
}
