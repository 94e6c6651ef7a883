/*
 * A serializable keyframe with a time, a Vector3 value and a callback choice.
 */
using System;
using UnityEngine;
namespace Ixdenor.SlimeSystem
{
	[Serializable]
	public class Keyframe
	{
		public float time;

		public Vector3 value;

		public CustomAnimation.CallbackMethod methodName;
	}
}
