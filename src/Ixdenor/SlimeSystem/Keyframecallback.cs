/*
 * A serializable holder for a reference to one AnimationLaneCallback asset.
 */
using System;
using UnityEngine;
namespace Ixdenor.SlimeSystem
{
	[Serializable]
	public class KeyframeCallback
	{
		public AnimationLaneCallback callback;
	}
}
