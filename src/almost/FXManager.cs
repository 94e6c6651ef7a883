/*
 * Drives the player's high-level screen effects from game events. Awake collects the FXPresetBase
 * components on this object that are not flagged ignore. It subscribes to the global
 * OnPlayerGotHigh and OnDisableFX events and to the player's OnDeath, OnInhale and OnRespawn
 * events, and OnDestroy removes them. Each OnPlayerGotHigh pushes tracker.High to every preset
 * unless the player is dead, while OnDisableFX makes those pushes send zero. When the postFX
 * setting's Value is 0 the handlers return early, and a settings change into that state zeroes all
 * presets at once.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using Opsive.Shared.Utility;
using UnityEngine;
namespace almost
{
    public class FXManager : MonoBehaviour
    {
        public FXPresetDistortionBlur smokeFX;

        public List<FXPresetBase> presets = new List<FXPresetBase>();
        public Setting postFX;


        /// <summary>
        /// Found once by tag in Awake; the per-player subscriptions and their removal in OnDestroy
        /// both use this reference.
        /// </summary>
        GameObject player;
        private void Awake()
        {
            // Only components on this same GameObject are collected, and they replace whatever the
            // list held from the Inspector.
            presets = GetComponents<FXPresetBase>().ToList().FindAll(x => x.ignore == false).ToList();
            player = GameObject.FindGameObjectWithTag("Player");
            EventHandler.RegisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
             
            EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(player, "OnDeath", OnDeath);
            EventHandler.RegisterEvent<bool>(player, "OnInhale", OnInhale);
            EventHandler.RegisterEvent(player, "OnRespawn", OnRespawn);
            EventHandler.RegisterEvent<bool>("OnDisableFX", OnDisableFX);
        }
        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(player, "OnDeath", OnDeath);
            EventHandler.UnregisterEvent(player, "OnRespawn", OnRespawn);
            EventHandler.UnregisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
            EventHandler.UnregisterEvent<bool>(player, "OnInhale", OnInhale);
            EventHandler.UnregisterEvent<bool>("OnDisableFX", OnDisableFX);
        }

        private void OnEnable()
        {
            // Unlike the other events, settings changes are heard only while the component is
            // enabled.
            EventHandler.RegisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }

        void OnSettingChanged(Setting setting)
        {
            if(setting.settingType == Setting.Type.FX)
            {
                // Only a change to 0 is acted on; when the value is raised again, presets stay at
                // zero until the next OnPlayerGotHigh.
                if(postFX.Value == 0)
                {
                    for (int i = 0; i < presets.Count; i++)
                    {
                        // Level 0 with tween time 0 sends every preset to zero at once.
                        presets[i].UpdateFX(0f, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Set by OnDeath and cleared by OnRespawn; OnGotHigh is blocked between the two.
        /// </summary>
        bool isDead;


        /// <summary>
        /// Set through OnDisableFX; while it is true, OnGotHigh sends 0 instead of the tracked
        /// high.
        /// </summary>
        bool isDisabled;

        void OnInhale(bool isInhale)
        {
            if (postFX.Value == 0) return;
            if (isInhale)
            {
                smokeFX.EnableFX();
            }
            // Inhaling tweens the smoke blur to full over 3 seconds, and exhaling tweens it to
            // zero over 1 second, after which the preset turns the effect off.
            smokeFX.SetFXValue(isInhale ? 1 : 0, isInhale ? 3f : 1f);
        }

        void OnDisableFX(bool disable)
        {
            isDisabled = disable;
        }

        void OnRespawn()
        {
            isDead = false;
        }

        void OnDeath(Vector3 arg1, Vector3 arg2, GameObject arg3)
        {
            if (postFX.Value == 0) return;
            for (int i = 0; i < presets.Count; i++)
            {
                presets[i].UpdateFX(0f, 0);
            }
            // Also clears any inhale smoke, because OnInhale(false) tweens it out.
            OnInhale(false);
            isDead = true;
        }

        void OnGotHigh(AttributeTracker tracker, BI item, float high)
        {
            if(postFX.Value == 0) return;
            if(isDead)
                return;

            for (int i = 0; i < presets.Count; i++)
            {
                // The high argument is not read; the level comes from tracker.High, and each
                // preset maps it through its own activeRange.
                presets[i].UpdateFX(isDisabled? 0f : tracker.High, 1f);
            }
        }
    }


}
