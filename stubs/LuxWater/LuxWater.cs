// Stand-in for Lux Water's volume component and wave utilities: the water is flat, so the Gerstner displacement is zero.
using UnityEngine;

namespace LuxWater
{
    public class LuxWater_WaterVolume : MonoBehaviour { }
}

public static class LuxWaterUtils
{
    public struct GersterWavesDescription
    {
        public Vector3 intensity;
        public Vector4 steepness, amp, freq, speed, dirAB, dirCD, secondaryWaveParams;
    }

    public static void GetGersterWavesDescription(ref GersterWavesDescription description, Material waterMaterial) => description = default;

    public static Vector3 GetGestnerDisplacement(Vector3 worldPosition, GersterWavesDescription description, float timeOffset) => Vector3.zero;
}
