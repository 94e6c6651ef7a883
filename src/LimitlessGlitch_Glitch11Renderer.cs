/*
 * Sends the line count, amount and speed settings to the "LimitlessGlitch/Glitch11" shader. It
 * then draws a full-screen triangle from source to destination through pass 0.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public sealed class LimitlessGlitch_Glitch11Renderer : PostProcessEffectRenderer<LimitlessGlitch11>
{
	public override void Render(PostProcessRenderContext context)
	{
		PropertySheet propertySheet = context.propertySheets.Get(Shader.Find("LimitlessGlitch/Glitch11"));
		propertySheet.properties.SetFloat("linesAmount", base.settings.linesAmount.value);
		propertySheet.properties.SetFloat("amount", base.settings.amount.value);
		propertySheet.properties.SetFloat("speed", base.settings.speed.value);
		// With a mask, the texture is bound and _FadeMultiplier is 1. Without one, the multiplier
		// is 0 and _Mask is not set.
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
