using DarkTonic.MasterAudio;
using UnityEngine;

namespace almost
{
    /// <summary>
    /// The engine sound of a vehicle: it plays, following the vehicle, only while this component
    /// is enabled, which Driveable does while someone drives.
    /// </summary>
    public class DriveableAudio : MonoBehaviour
    {
        public string engineSound;

        void OnEnable()
        {
            if (!string.IsNullOrEmpty(engineSound))
                MasterAudio.PlaySound3DFollowTransformAndForget(engineSound, transform);
        }

        void OnDisable()
        {
            if (!string.IsNullOrEmpty(engineSound))
                MasterAudio.StopAllOfSound(engineSound);
        }
    }
}
