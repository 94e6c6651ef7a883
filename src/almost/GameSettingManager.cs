/*
 * Applies the player's settings list to Unity's quality, screen and audio systems. Each Setting is
 * routed through OnSettingChanged, both once at startup by InitializeSettings and whenever an
 * "OnSettingChanged" event is raised with a Setting. A quality change also reapplies the shadow
 * and vsync settings and briefly turns off the main camera's AuraCamera. A static flag keeps the
 * startup pass to one run per process, even if the manager is created again. Difficulty and
 * Quality read their Setting objects lazily and cache them.
 */
using Aura2API;
using Opsive.Shared.Game;
using PixelCrushers.DialogueSystem;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace almost
{
    /// <summary>
    /// Asset holding the list of Setting objects that the manager iterates, searches by type and
    /// reads values from.
    /// </summary>
    [CreateAssetMenu(menuName = "WeedShop3/GameSettingsList")]
    public class GameSettings : ScriptableObject
    {
        public System.Collections.Generic.List<Setting> settings;
    }
    public class GameSettingManager : Singleton<GameSettingManager>
    {
        public GameSettings gameSettings;
        public AudioMixerGroup sfx;
        /// <summary>
        /// Static, so it outlives any one manager instance; a later instance's Start skips the
        /// startup pass.
        /// </summary>
        public static bool initialized;
        Setting _difficulty;
        Setting _quality;
        private void OnEnable()
        {
            Opsive.Shared.Events.EventHandler.RegisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }
        private void OnDisable()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }
        void Start()
        {
            if (!initialized)
            {
                InitializeSettings();
            }
            initialized = true;
        }
        public void InitializeSettings()
        {
            // Settings are applied in list order, which matters because the Resolution case reuses
            // whatever Screen.fullScreenMode is current at that moment.
            foreach (var setting in gameSettings.settings)
            {
                OnSettingChanged(setting);
            }
        }
        public void OnSettingChanged(Setting setting)
        {
            switch (setting.settingType)
            {
                // Setting.Value is an int; each case turns it into the matching engine value.
                case Setting.Type.Quality:
                    SetQuality(setting.Value);
                    break;
                case Setting.Type.Shadows:
                    QualitySettings.shadows = (ShadowQuality)setting.Value;
                    break;
                case Setting.Type.Vsync:
                    QualitySettings.vSyncCount = setting.Value;
                    break;
                case Setting.Type.Fullscreen:
                    Screen.fullScreenMode = (FullScreenMode)setting.Value;
                    break;
                case Setting.Type.Resolution:
                    // The Setting is cast to ResolutionSetting and its Value is used as an index
                    // into that setting's Resolutions list.
                    var res = (setting as ResolutionSetting).Resolutions[setting.Value];
                    Screen.SetResolution(res.width, res.height, Screen.fullScreenMode);
                    break;
                case Setting.Type.Brigtness:
                    // Value is treated as a percentage; for example 80 becomes a brightness of
                    // 0.8.
                    Screen.brightness = setting.Value * 0.01f;
                    break;
                case Setting.Type.SFXVolume:
                    SetSFXVolume(setting.Value);
                    break;
                case Setting.Type.MusicVolume:
                    SetMusicVolume(setting.Value);
                    break;
                // These types change nothing here.
                case Setting.Type.InvertAim:
                    break;
                case Setting.Type.AimSensitivity:
                    break;
                case Setting.Type.CursorSensitivity:
                    break;
                case Setting.Type.Difficulty:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the first setting of the given type, or null when the list has none.
        /// </summary>
        public Setting GetSetting(Setting.Type type)
        {
            return gameSettings.settings.FirstOrDefault(x => x.settingType == type);
        }

        void SetQuality(int value)
        {
            // The Aura camera is disabled before SetQualityLevel and re-enabled only after the
            // scheduled delay.
            var aura = Camera.main.gameObject.GetComponent<AuraCamera>();
            if (aura != null)
            {
                aura.enabled = false;
            }
            QualitySettings.SetQualityLevel(value);
            // SetQualityLevel loads the level's own shadow and vsync values, so the saved Shadows
            // and Vsync settings are applied again over them. Neither call reaches the Quality
            // case, so there is no loop.
            OnSettingChanged(GetSetting(Setting.Type.Shadows));
            OnSettingChanged(GetSetting(Setting.Type.Vsync));
            
            SchedulerBase.Schedule(0.1f, () =>
            {
                // Aura comes back only for quality levels 2 and up; levels 0 and 1 leave it off.
                if (aura != null && value > 1)
                {
                    aura.enabled = true;
                }
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            });
        }
        public void SetMusicVolume(int value)
        {
            if (sfx != null)
            {
                // Below 5 the group is set to -80 dB. Otherwise 0–100 maps linearly onto -40..20
                // dB, so 50 gives -10 dB and 100 gives 20 dB. The mixer is reached through the sfx
                // group, so music volume also needs that group assigned.
                sfx.audioMixer.SetFloat("bgrVolume", value < 5 ? -80 : Mathf.Lerp(-40, 20, value * 0.01f));
            }
            // MasterAudio's playlist volume is set even when no mixer group is assigned.
            DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = value * 0.01f;

        }
        public void SetSFXVolume(int value)
        {

            if (sfx != null)
            {
                sfx.audioMixer.SetFloat("gameVolume", value < 5 ? -80 : Mathf.Lerp(-40, 20, value * 0.01f));
            }
            DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = value * 0.01f;
        }

        public Setting.Difficulty Difficulty
        {
            get
            {
                // The Setting reference is cached, so later changes to that same object are seen
                // without another lookup.
                if(_difficulty == null)
                    _difficulty = GetSetting(Setting.Type.Difficulty);
                return (Setting.Difficulty)_difficulty.Value;
            }
        }
        public int Quality
        {
            get
            {
                if (_quality == null)
                    _quality = GetSetting(Setting.Type.Quality);
                // Returns the cached setting's Index rather than its Value.
                return _quality.Index;
            }
        }
    }

}
