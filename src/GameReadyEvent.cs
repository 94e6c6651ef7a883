/*
 * Raises "OnGameReady" half a second after Start, through the scheduler.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine;

public class GameReadyEvent : MonoBehaviour {

    void Start() {
        SchedulerBase.Schedule(0.5f, () => { EventHandler.ExecuteEvent("OnGameReady"); });
    }
}
