// Stand-in for Unity's UnityEngine.Audio: an AudioMixer keeps the exposed parameter values set on it; groups point to their mixer. Nothing is mixed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    /// <summary>
    /// SetFloat stores any non-empty name, while Unity returns false for a parameter the mixer does
    /// not expose.
    /// </summary>
    public enum AudioMixerUpdateMode { Normal, UnscaledTime }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }

        public bool SetFloat(string name, float value) { if (string.IsNullOrEmpty(name)) return false; parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name ?? "", out value);
        public bool ClearFloat(string name) => parameters.Remove(name ?? "");
        public AudioMixerGroup CreateGroup(string name) { var g = new AudioMixerGroup { name = name, audioMixer = this }; groups.Add(g); return g; }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => string.IsNullOrEmpty(subPath) || g.name.Contains(subPath)).ToArray();
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name, audioMixer = this };
        /// <summary>
        /// Empty here; Unity blends the mixer toward the weighted snapshots.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { }
    }
}
