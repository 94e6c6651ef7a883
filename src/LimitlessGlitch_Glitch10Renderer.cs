/*
 * Each frame, pushes the Glitch10 settings into the "LimitlessGlitch/Glitch10" shader and blits
 * the source image through pass 0 to the destination.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public sealed class LimitlessGlitch_Glitch10Renderer : PostProcessEffectRenderer<LimitlessGlitch10>
{
	public override void Render(PostProcessRenderContext context)
	{
		PropertySheet propertySheet = context.propertySheets.Get(Shader.Find("LimitlessGlitch/Glitch10"));
		propertySheet.properties.SetFloat("fade", base.settings.fade.value);
		// Width is inverted against 0.4, so a setting of 0.1 reaches the shader as 0.3.
		propertySheet.properties.SetFloat("width", 0.4f - base.settings.width.value);
		// _FadeMultiplier tells the shader whether a mask is bound: 1 with a mask, 0 without.
		if (base.settings.mask.value != null)
		{
			propertySheet.properties.SetTexture("_Mask", base.settings.mask.value);
			propertySheet.properties.SetFloat("_FadeMultiplier", 1f);
		}
		else
		{
			propertySheet.properties.SetFloat("_FadeMultiplier", 0f);
		}
		RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, propertySheet, 0, false, null);
	}
}
