/*
 * Plays the death and trippy screen effects. Half a second after the player's OnDeath, a scheduled
 * call tweens every death preset to level 100 over 2 seconds, and OnRespawn tweens them back to
 * zero over 1 second. The global TrippyFX event turns every trippy preset fully on or off.
 */
using System.Collections.Generic;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace almost
{
    public class FXManagerHealth : MonoBehaviour
    {
        public List<FXPresetBase> damage = new List<FXPresetBase>();
        public List<FXPresetBase> death = new List<FXPresetBase>();
        public List<FXPresetBase> trippy = new List<FXPresetBase>();
        GameObject player;
        private void Awake()
        {
            player = GameObject.FindGameObjectWithTag("Player");
            if (player == null) Debug.LogError("Player is not found ");
            EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(player, "OnDeath", OnDeath);
            EventHandler.RegisterEvent(player, "OnRespawn", OnRespawn);
            EventHandler.RegisterEvent<bool>("TrippyFX",  Tripping);
        }
        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(player, "OnDeath", OnDeath);
            EventHandler.UnregisterEvent(player, "OnRespawn", OnRespawn);
            EventHandler.UnregisterEvent<bool>("TrippyFX", Tripping);
        }
        void OnRespawn()
        {
            for (int i = 0; i < death.Count; i++)
            {
                death[i].UpdateFX(0f, 1f);
            }
        }
        void OnDeath(Vector3 arg1, Vector3 arg2, GameObject arg3)
        {
            SchedulerBase.Schedule(0.5f, () =>
            {
                for (int i = 0; i < death.Count; i++)
                {
                    // Level 100 goes through each preset's activeRange; with a range of 0 to 100
                    // and disableWhenOutOfMaxRange off, that gives a percent of (100 - 0) / (100 -
                    // 0) = 1.
                    death[i].UpdateFX(100, 2f);
                }
            });
        }

        void Tripping(bool isOn)
        {
            for (int i = 0; i < trippy.Count; i++)
            {
                // On sends level 100 and off sends 0, both tweened over 2 seconds.
                trippy[i].UpdateFX(isOn ? 100 : 0, 2f);
            }
        }
    }
}
