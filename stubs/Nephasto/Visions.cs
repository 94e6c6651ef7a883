// Stand-in for Nephasto Vision FX's camera effects: components that keep their amount and settings and draw nothing.
using UnityEngine;

namespace Nephasto.VisionFXAsset
{
    public abstract class BaseVision : MonoBehaviour
    {
        public float Amount = 1f;
        public bool IsSupported() => true;
        public virtual void ResetDefaultValues() => Amount = 1f;
    }

    public class AnimeVision : BaseVision
    {
        public float Radius = 1f, Length = 2f, Speed = 1f, Frequency = 10f, Softness = 0.5f, Noise = 0.5f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Radius = 1f; Length = 2f; Speed = 1f; Frequency = 10f; Softness = 0.5f; Noise = 0.5f; }
    }

    public class BlurryVision : BaseVision
    {
        public int Frames = 5;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Frames = 5; }
    }

    public class DamageVision : BaseVision
    {
        public float Damage = 0.5f, Definition = 0.5f, DamageBrightness = 1f, Distortion = 0.5f;
        public Color Color = Color.red;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Damage = 0.5f; Definition = 0.5f; DamageBrightness = 1f; Distortion = 0.5f; Color = Color.red; }
    }

    public class DoubleVision : BaseVision
    {
        public float Strength = 0.5f, Speed = 1f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Strength = 0.5f; Speed = 1f; }
    }

    public class DrunkVision : BaseVision
    {
        public float Drunkenness = 0.5f, DrunkSpeed = 1f, DrunkAmplitude = 0.5f, Swinging = 0.5f, Aberration = 1f, VignetteAmount = 1f, VignetteSpeed = 1f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Drunkenness = 0.5f; DrunkSpeed = 1f; DrunkAmplitude = 0.5f; Swinging = 0.5f; Aberration = 1f; VignetteAmount = 1f; VignetteSpeed = 1f; }
    }

    public class FisheyeVision : BaseVision
    {
        public float Barrel = 0.5f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Barrel = 0.5f; }
    }

    public class GhostVision : BaseVision
    {
        public float Aperture = 1f, Zoom = 1f, Speed = 1f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Aperture = 1f; Zoom = 1f; Speed = 1f; }
    }

    public class HalftoneVision : BaseVision
    {
        public float Size = 1f, Angle = 45f, Strength = 10f, Sensitivity = 1f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Size = 1f; Angle = 45f; Strength = 10f; Sensitivity = 1f; }
    }

    public class LegoVision : BaseVision
    {
        public float Size = 0.5f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Size = 0.5f; }
    }

    public class NeonVision : BaseVision
    {
        public float Edge = 1f;
        public Color EdgeColor = Color.white;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Edge = 1f; EdgeColor = Color.white; }
    }

    public class ScannerVision : BaseVision
    {
        public Color Tint = Color.green;
        public int LinesCount = 500;
        public float LinesStrength = 0.5f, ScanLineStrength = 0.5f, ScanLineWidth = 1f, ScanLineSpeed = 1f, NoiseBandStrength = 0.5f, NoiseBandWidth = 1f, NoiseBandSpeed = 1f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Tint = Color.green; LinesCount = 500; LinesStrength = 0.5f; ScanLineStrength = 0.5f; ScanLineWidth = 1f; ScanLineSpeed = 1f; NoiseBandStrength = 0.5f; NoiseBandWidth = 1f; NoiseBandSpeed = 1f; }
    }

    public class ShakeVision : BaseVision
    {
        public float Magnitude = 0.5f, Intensity = 1f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Magnitude = 0.5f; Intensity = 1f; }
    }

    public class TrippyVision : BaseVision
    {
        public float Speed = 1f, Definition = 10f, Displacement = 1f;
        public override void ResetDefaultValues() { base.ResetDefaultValues(); Speed = 1f; Definition = 10f; Displacement = 1f; }
    }
}
