using UnityEngine;

using DarkTonic.MasterAudio;

namespace almost
{
    /// <summary>
    /// Class to start playlist clips using MasterAudio.
    /// </summary>
    public class PlayBGRClip : MonoBehaviour
    {
        /// <summary>
        /// Selects which of the three callbacks starts the clip.
        /// </summary>
        public StartType startType;
        public string clipID;

        private void OnEnable()
        {
            if (startType == StartType.OnEnable)
            {
                PlayClip();
            }
        }


        private void OnDisable()
        {
            if (startType == StartType.OnDisable)
            {
                PlayClip();
            }
        }

        private void Start()
        {
            if (startType == StartType.OnStart)
            {
                PlayClip();
            }
        }

        private void PlayClip()
        {
            Debug.Log("play clip "+this.name);
            // check if clip is currently playing
            PlaylistController musicSoundsGR = PlaylistController.Instances[0];
            // Skips the trigger if this clip is already playing, so repeated events don't restart
            // it.
            if (!musicSoundsGR.IsSongPlaying(clipID))
            {
                PlaylistController.Instances[0].TriggerPlaylistClip(clipID);
            }
        }


        // In order they run during events that trigger them
        public enum StartType
        {
            OnEnable,
            OnStart,
            OnDisable
        }
    }
}
