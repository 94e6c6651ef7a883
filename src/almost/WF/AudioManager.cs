/*
 * Drives game audio through MasterAudio: message handlers play sound effects and playlist clips by
 * name and apply volume settings from the options sliders. Volumes are stored in PlayerPrefs under
 * "Setting_SFX" and "Setting_BGR". On game load the stored values, or 0.5 when unset, are applied
 * and written back. Effect volume sets the "Game" and "UI" buses and, when a mixer is assigned,
 * its "SFX" parameter, while music volume fades the "BGRController" playlist.
 */
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using DarkTonic.MasterAudio;

namespace almost.WF
{
    [CreateAssetMenu(fileName = "WFAudioEvents", menuName = "WeedFactory/AudioEvents", order = 1)]
    public class AudioEvents : ScriptableObject
    {
        public List<AudioEvent> audioEvents = new List<AudioEvent>();
    }

    [System.Serializable]
    public class AudioEvent
    {
        /// <summary>
        /// Name of the message this entry is tied to, paired with the sound name below.
        /// </summary>
        public string message;
        public string sound;
    }

    public class AudioManager : Singleton<AudioManager>
    {
        #region PublicVars
        #endregion

        #region PrivateVars
        [SerializeField]
        public UnityEngine.Audio.AudioMixer mixer1;
        #endregion

        #region Core

        void OnEnable()
        {
            MessageDispatcher.AddListener("onGameLoaded", OnLoad);

            MessageDispatcher.AddListener("playSFX", OnPlaySFX);
            MessageDispatcher.AddListener("playBGR", OnPlayBGR);

            MessageDispatcher.AddListener("onSliderChanged_BGR", OnBGRSliderChanged);
            MessageDispatcher.AddListener("onSliderChanged_SFX", OnSFXSliderChanged);
        }

        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onGameLoaded", OnLoad);

            MessageDispatcher.RemoveListener("playSFX", OnPlaySFX);
            MessageDispatcher.RemoveListener("playBGR", OnPlayBGR);
        }

        void OnLoad(IMessage message)
        {
           float sfx= PlayerPrefs.GetFloat("Setting_SFX",0.5f);
           float music= PlayerPrefs.GetFloat("Setting_BGR", 0.5f);

            SFXVolumeChanged(sfx);
            BGRVolumeChanged(music);
        }

        void OnBGRSliderChanged(IMessage rMessage)
        {
            // Data must be a boxed float, since anything else throws on unboxing.
            float value = (float)rMessage.Data;
            BGRVolumeChanged(value);
        }

        void OnSFXSliderChanged(IMessage rMessage)
        {
            float value = (float)rMessage.Data;
            SFXVolumeChanged(value);
        }

        void OnPlaySFX(IMessage message)
        {
            string sound = message.Data as string;
            // Non-string or empty data is ignored rather than passed on.
            if (!string.IsNullOrEmpty(sound))
            {
                PlaySound(sound);
            }
        }

        void OnPlayBGR(IMessage message)
        {
            string music = message.Data as string;
            if (!string.IsNullOrEmpty(music))
            {
                PlayBGR(music);
            }
        }

        public void SFXVolumeChanged(float volume)
        {
            PlayerPrefs.SetFloat("Setting_SFX", volume);
            MasterAudio.SetBusVolumeByName("Game", volume);
            MasterAudio.SetBusVolumeByName("UI", volume);
            // Maps volume to -40 + 80 × volume, clamped to -40..5: 0 gives -40, 0.5 gives 0, and
            // anything from 0.5625 upward gives 5.
            if (mixer1 != null)
                mixer1.SetFloat("SFX", Mathf.Clamp(-40 + 80 * volume, -40, 5));
        }

        public void BGRVolumeChanged(float volume)
        {
            PlayerPrefs.SetFloat("Setting_BGR", volume);
            // Fades to the new level over 0.5 seconds rather than jumping straight to it.
            MasterAudio.FadePlaylistToVolume("BGRController", volume, 0.5f);
        }

        public void PlaySound(string sound)
        {
            MasterAudio.PlaySoundAndForget(sound);
        }

        /// <summary>
        /// A call with exactly three arguments binds here rather than to the volume overload below,
        /// because C# prefers the overload that fills no parameter by default. Volume is fixed at
        /// 1.
        /// </summary>
        public void PlaySound(string sound, float pitch, float delay)
        {
            MasterAudio.PlaySoundAndForget(sound, 1, pitch, delay);
        }

        public void PlaySound(string sound, float volume, float pitch = 1, float delay = 0)
        {
            MasterAudio.PlaySoundAndForget(sound, volume, pitch, delay);
        }

        public void PlayBGR(string music)
        {
            MasterAudio.TriggerPlaylistClip("BGRController", music);
        }

        /// <summary>
        /// Only 1 mutes the music playlist, and any other value unmutes it.
        /// </summary>
        public void MuteBGR(int isMute)
        {
            if (isMute == 1)
            {
                MasterAudio.MutePlaylist("BGRController");
            }
            else
            {
                MasterAudio.UnmutePlaylist("BGRController");
            }
        }
        #endregion

        #region PrivateMethods
        #endregion

    }

}
