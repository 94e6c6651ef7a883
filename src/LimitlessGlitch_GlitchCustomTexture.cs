/*
 * Runs the camera image through the "Limitless/CustomTexture" shader with a user texture and a
 * threshold, blitting source to destination through pass 0.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public sealed class LimitlessGlitch_GlitchCustomTexture : PostProcessEffectRenderer<CustomTexture>
{
	public override void Render(PostProcessRenderContext context)
	{
		PropertySheet propertySheet = context.propertySheets.Get(Shader.Find("Limitless/CustomTexture"));
		// When no texture is assigned, _CustomTex is simply not set this frame.
		if (base.settings.texture.value != null)
		{
			propertySheet.properties.SetTexture("_CustomTex", base.settings.texture.value);
		}
		propertySheet.properties.SetFloat("_thresh", base.settings.threshold.value);
		RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, propertySheet, 0, false, null);
	}
}
