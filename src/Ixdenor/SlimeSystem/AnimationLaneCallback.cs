/*
 * Stores an Action passed to Init and invokes it on Fire, which does nothing while the action is
 * null.
 */
using UnityEngine;
namespace Ixdenor.SlimeSystem
{
	public class AnimationLaneCallback : ScriptableObject
	{
		private global::System.Action callback;

		public void Init(global::System.Action callback)
		{
			this.callback = callback;
		}

		public void Fire()
		{
			if (callback != null)
			{
				callback();
			}
		}
	}
}
