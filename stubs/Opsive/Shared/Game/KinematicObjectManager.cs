// Stand-in for Opsive's KinematicObjectManager and TimeUtility: characters get an index and nothing is simulated.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.Shared.Game
{
    public class KinematicObjectManager : MonoBehaviour
    {
        static readonly List<object> s_Characters = new List<object>();
        public static int RegisterCharacter(object characterLocomotion) { s_Characters.Add(characterLocomotion); return s_Characters.Count - 1; }
        public static void UnregisterCharacter(int index) { if (index >= 0 && index < s_Characters.Count) s_Characters[index] = null; }
    }

    public static class TimeUtility
    {
        public static float FramerateDeltaTime => Time.deltaTime * 60f;
        public static float DeltaTimeScaled => Time.deltaTime * 60f;
    }
}
