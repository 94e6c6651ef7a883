// Stand-in for DarkTonic's PlaylistController: found by name (made on first ask, so never null); keeps its volume, mute state and the last clip it was told to play.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        static readonly List<PlaylistController> all = new List<PlaylistController>();

        public string ControllerName => name;
        public float PlaylistVolume { get; set; } = 1f;
        public bool isMuted { get; private set; }
        public bool IsPlaylistStopped { get; private set; }
        public string CurrentClipName { get; private set; }

        public static List<PlaylistController> Instances
        {
            get
            {
                all.RemoveAll(p => p == null);
                if (all.Count == 0) Make("PlaylistController");
                return all.ToList();
            }
        }

        /// <summary>
        /// errorIfNotFound is ignored and an unknown name makes a new controller, while MasterAudio
        /// returns null for a name it cannot find.
        /// </summary>
        public static PlaylistController InstanceByName(string playlistControllerName, bool errorIfNotFound = true)
        {
            all.RemoveAll(p => p == null);
            return all.FirstOrDefault(p => p.name == playlistControllerName) ?? Make(playlistControllerName);
        }

        static PlaylistController Make(string controllerName)
        {
            var go = new GameObject(controllerName);
            DontDestroyOnLoad(go);
            return go.AddComponent<PlaylistController>();
        }

        void Awake() { if (!all.Contains(this)) all.Add(this); }
        void OnDestroy() => all.Remove(this);

        /// <summary>
        /// Only the clip name is recorded and no audio plays, unlike MasterAudio, which plays the
        /// clip.
        /// </summary>
        public void TriggerPlaylistClip(string clipName) { CurrentClipName = clipName; IsPlaylistStopped = false; }
        public bool IsSongPlaying(string clipName) => !IsPlaylistStopped && CurrentClipName == clipName;
        public void StopPlaylist(bool onlyFadingClip = false) => IsPlaylistStopped = true;
        public void MutePlaylist() => isMuted = true;
        public void UnmutePlaylist() => isMuted = false;
    }
}
