// Stand-in for DarkTonic's MasterAudio: the static sound calls play nothing; results carry no variation; volumes and playlist calls keep their values.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public static class PlaylistController
        {
            public static DarkTonic.MasterAudio.PlaylistController InstanceByName(string playlistControllerName) => DarkTonic.MasterAudio.PlaylistController.InstanceByName(playlistControllerName);
        }

        static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();

        public static float MasterVolumeLevel { get; set; } = 1f;
        public static float PlaylistMasterVolume { get; set; } = 1f;
        public static float GetBusVolume(string busName) => busVolumes.TryGetValue(busName, out var v) ? v : 1f;
        public static void SetBusVolumeByName(string busName, float newVolume) => busVolumes[busName] = newVolume;

        static PlaySoundResult NotPlayed() => new PlaySoundResult();

        /// <summary>
        /// Nothing is played and the result always has SoundPlayed false and no ActingVariation,
        /// while MasterAudio plays a variation of the named sound group.
        /// </summary>
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null, bool isChaining = false, bool isSingleSubscribedPlay = false) => NotPlayed();
        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null) => false;
        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null, bool isChaining = false, bool isSingleSubscribedPlay = false) => NotPlayed();
        public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null) => false;
        public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null, bool isChaining = false, bool isSingleSubscribedPlay = false) => NotPlayed();
        public static bool PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null) => false;

        /// <summary>
        /// The empty body stops nothing, while MasterAudio stops every playing variation of the
        /// group.
        /// </summary>
        public static void StopAllOfSound(string sType) { }
        /// <summary>
        /// The volume is set at once and fadeTime is ignored, while MasterAudio fades to the target
        /// over fadeTime.
        /// </summary>
        public static void FadePlaylistToVolume(string playlistControllerName, float targetVolume, float fadeTime) => PlaylistController.InstanceByName(playlistControllerName).PlaylistVolume = targetVolume;
        public static void TriggerPlaylistClip(string playlistControllerName, string clipName) => PlaylistController.InstanceByName(playlistControllerName).TriggerPlaylistClip(clipName);
        public static void MutePlaylist(string playlistControllerName) => PlaylistController.InstanceByName(playlistControllerName).MutePlaylist();
        public static void UnmutePlaylist(string playlistControllerName) => PlaylistController.InstanceByName(playlistControllerName).UnmutePlaylist();
    }

    public class PlaySoundResult
    {
        public bool SoundPlayed { get; set; }
        public bool SoundScheduled { get; set; }
        public SoundGroupVariation ActingVariation { get; set; }
    }

    public class SoundGroupVariation : MonoBehaviour
    {
        public bool IsPlaying { get; private set; }
        public void Stop(bool stopEndDetection = false, bool skipLinked = false) => IsPlaying = false;
    }
}

namespace DarkTonic.MasterAudio.Examples
{
}
