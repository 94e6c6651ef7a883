using UnityEngine;


namespace UnityEngine.UI.Extensions.EasingCore
{
	/// <summary>
	/// Available ease types for animation
	/// Created using easings.net as reference : http://easings.net/
	/// </summary>
	public enum Ease
	{
        /// <summary>
        /// Serialized values are positional, so new members belong at the end to keep saved choices
        /// intact.
        /// </summary>
        Linear,//straight to value, no easing

		InBack,
		InBounce,
		InCirc,
		InCubic,
		InElastic,
		InExpo,
		InQuad,
		InQuart,
        InQuint,
        InSine,

		OutBack,
		OutBounce,
		OutCirc,
		OutCubic,
		OutElastic,
		OutExpo,
		OutQuad,
		OutQuart,
		OutQuint,
		OutSine,

		InOutBack,
		InOutBounce,
		InOutCirc,
		InOutCubic,
		InOutElastic,
		InOutExpo,
		InOutQuad,
		InOutQuart,
		InOutQuint,
		InOutSine,
	}
}
