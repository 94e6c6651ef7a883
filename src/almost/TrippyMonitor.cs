/*
 * Routes tripping events to two screens: OnStartTripping shows the start screen, and
 * OnStopTripping shows the end screen with its success flag. Listeners are added in Awake and
 * removed in OnDestroy, so they stay live while the object is disabled.
 */
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    public class TrippyMonitor : MonoBehaviour
    {
        public TrippyScreen trippyStartScreen;
        public TrippyScreen trippyEndScreen;

        private void Awake()
        {
            EventHandler.RegisterEvent<TrippyEvent>("OnStartTripping", StartTripping);
            EventHandler.RegisterEvent<TrippyEvent, bool>("OnStopTripping", StopTripping);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<TrippyEvent>("OnStartTripping", StartTripping);
            EventHandler.UnregisterEvent<TrippyEvent, bool>("OnStopTripping", StopTripping);
        }


        private void StopTripping(TrippyEvent trippyEvent, bool isSuccess)
        {
            trippyEndScreen?.Show(trippyEvent, isSuccess);
        }

        private void StartTripping(TrippyEvent trippyEvent)
        {
            // The start screen always receives true as its success flag.
            trippyStartScreen.Show(trippyEvent, true);
        }
    }
}
