// Stand-in for Limitless Glitch's effect settings (Glitch10, Glitch11, CustomTexture): post-processing settings that keep their parameters; their renderers are in src.
using System;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(LimitlessGlitch_Glitch10Renderer), PostProcessEvent.AfterStack, "Limitless Glitch/Glitch10")]
public sealed class LimitlessGlitch10 : PostProcessEffectSettings
{
    public FloatParameter fade = new FloatParameter { value = 1f };
    public FloatParameter width = new FloatParameter { value = 0.1f };
    public TextureParameter mask = new TextureParameter();
}

[Serializable]
[PostProcess(typeof(LimitlessGlitch_Glitch11Renderer), PostProcessEvent.AfterStack, "Limitless Glitch/Glitch11")]
public sealed class LimitlessGlitch11 : PostProcessEffectSettings
{
    public FloatParameter linesAmount = new FloatParameter { value = 1f };
    public FloatParameter amount = new FloatParameter { value = 1f };
    public FloatParameter speed = new FloatParameter { value = 1f };
    public TextureParameter mask = new TextureParameter();
}

[Serializable]
[PostProcess(typeof(LimitlessGlitch_GlitchCustomTexture), PostProcessEvent.AfterStack, "Limitless Glitch/Custom Texture")]
public sealed class CustomTexture : PostProcessEffectSettings
{
    public TextureParameter texture = new TextureParameter();
    public FloatParameter threshold = new FloatParameter { value = 0.5f };
}
