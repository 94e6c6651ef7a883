/*
 * A ScriptableObject holding one lane of keyframes and the transform property or callback track it
 * drives.
 */
using UnityEngine;
namespace Ixdenor.SlimeSystem
{
	public class AnimationLane2 : ScriptableObject
	{
		public enum AnimatedProperty
		{
			LOCAL_POSITION = 0,
			LOCAL_ROTATION = 1,
			LOCAL_SCALE = 2,
			CALLBACKS = 3
		}

		public AnimatedProperty animatedProperty;

		public Keyframe[] keyframes;

		/// <summary>
		/// Throws if keyframes is empty.
		/// </summary>
		public Keyframe GetLastKeyframe()
		{
			return keyframes[keyframes.Length - 1];
		}
	}
}
