using DarkTonic.MasterAudio;
using UnityEngine;

namespace almost
{
    /// <summary>
    /// Plays the MasterAudio sound group soundName at this object's position.
    /// </summary>
    public class PlaySound : MonoBehaviour
    {
        public string soundName;

        public void PlaySoundClip()
        {
            MasterAudio.PlaySound3DAtTransformAndForget(soundName, transform);
        }
    }
}
