/*
 * Declares an empty serializable class with no fields or methods.
 */
using System;
using UnityEngine;
namespace Ixdenor.SlimeSystem
{
	[Serializable]
	public class CallbackBinding
	{
	}
}
