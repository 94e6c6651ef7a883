using UnityEngine;
using Opsive.UltimateCharacterController.Items;

namespace PixelCrushers.UCCSupport
{
	/// <summary>
	/// Lists Opsive UCC items that can be picked up at runtime, for use by UCC Saver.
	/// </summary>
	[CreateAssetMenu(fileName = "New UCC Saver Runtime Pickups", menuName = "Pixel Crushers/Dialogue System/UCC Saver Runtime Pickups")]
	public class UCCSaverRuntimePickups : ScriptableObject
    {
		/// <summary>
		/// Data only: nothing here checks entries, so null or duplicate items stay in the array as
		/// assigned.
		/// </summary>
		[Tooltip("Items that can be picked up at runtime but aren't in UCC Saver character's starting inventory list. Assign to UCC Saver component.")]
		public Item[] runtimeItems;
    }
}
