/*
 * A ScriptableObject describing an animation as lanes plus a looped flag, with the callbacks
 * keyframes can name.
 */
using UnityEngine;
namespace Ixdenor.SlimeSystem
{
	public class CustomAnimation : ScriptableObject
	{
		public enum CallbackMethod
		{
			CANDY_EATEN = 0,
			SLIME_JUMP = 1
		}

		public bool looped;

		public AnimationLane2[] lanes;

		/// <summary>
		/// Takes the largest last-keyframe time over all lanes; lanes ending at 1.2 and 0.8 give
		/// 1.2, and no lanes gives 0.
		/// </summary>
		public float GetTotalAnimationTime()
		{
			float num = 0f;
			for (int i = 0; i < lanes.Length; i++)
			{
				float time = lanes[i].GetLastKeyframe().time;
				if (time > num)
				{
					num = time;
				}
			}
			return num;
		}
	}
}
