/*
 * Plays a 3D sound at this object on collisions, at most once every frequency seconds, and stays
 * silent for the first second after Start.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace almost
{
    public class PlaySoundOnCollision : MonoBehaviour
    {
        public string soundFX;

        public float frequency;

        float lastPlayed;

        bool soundEnabled = false;

        // Start is called before the first frame update
        void Start()
        {
            Invoke("EnableSound", 1f);    
        }

        void EnableSound()
        {
            soundEnabled = true;
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!soundEnabled) return;

            // Example: with frequency 0.5 and the last play at 10.0, a hit at 10.3 is skipped and
            // a hit at 10.6 plays. Real time is used, so time scale has no effect.
            if(Time.realtimeSinceStartup - lastPlayed > frequency)
            {
                MasterAudio.PlaySound3DAtTransformAndForget(soundFX, transform);
                lastPlayed = Time.realtimeSinceStartup;
            }
        }
    }
}
