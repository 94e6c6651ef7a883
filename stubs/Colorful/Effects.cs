// Stand-in for Colorful FX's image effects used by the FX presets: components that keep their settings and draw nothing.
using UnityEngine;

namespace Colorful
{
    public abstract class BaseEffect : MonoBehaviour { }

    public class DirectionalBlur : BaseEffect
    {
        public float Strength = 1f;
        public int Samples = 5;
        public float Angle;
    }

    public class BrightnessContrastGamma : BaseEffect
    {
        public float Brightness, Contrast;
        public float Gamma = 1f;
    }

    public class ChromaticAberration : BaseEffect
    {
        public float RedRefraction = 1f, GreenRefraction = 1.005f, BlueRefraction = 1.01f;
    }

    public class LensDistortionBlur : BaseEffect
    {
        public float Distortion = 0.2f, Scale = 1f, CubicDistortion = 0.6f;
        public int Quality;
    }

    public class HueFocus : BaseEffect
    {
        public float Hue, Range = 30f, Boost = 0.5f, Amount = 1f;
    }

    public class HueSaturationValue : BaseEffect
    {
        public float MasterHue, MasterSaturation, MasterValue;
    }
}
