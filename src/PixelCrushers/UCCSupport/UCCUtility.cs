using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;

namespace PixelCrushers.UCCSupport
{
	/// <summary>
	/// Utility methods for UCC.
	/// </summary>
	public static class UCCUtility
    {

		/// <summary>
		/// Finds all ItemSetManagers under a character and returns the first one with a matching ItemCollection name.
		/// </summary>
		/// <returns>The item collection.</returns>
		/// <param name="character">Character.</param>
		/// <param name="itemCollectionName">Item collection name.</param>
		public static ItemCollection FindItemCollection(GameObject character, string itemCollectionName = null)
		{
			// GetComponentsInChildren includes the character itself. When several collections
			// share a name, the first manager in hierarchy order wins. A null character throws.
			var itemSetManagers = character.GetComponentsInChildren<ItemSetManager>();
			for (var i = 0; i < itemSetManagers.Length; i++)
			{
				if (itemSetManagers[i].ItemCollection != null)
				{
					// A null or empty name accepts the first manager that has any collection.
					if (string.IsNullOrEmpty(itemCollectionName) || itemSetManagers[i].ItemCollection.name == itemCollectionName)
					{
						return itemSetManagers[i].ItemCollection;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Extracts the item collection name from a character name string, removes the
		/// item collection name from characterName, and returns the item collection name.
		/// </summary>
		/// <returns>The item collection name.</returns>
		/// <param name="characterName">Character name.</param>
		public static string ExtractItemCollectionName(ref string characterName)
		{
			if (!string.IsNullOrEmpty(characterName) && characterName.Contains("."))
			{
				// The split is at the final dot: "A.B.C" returns "C" and leaves "A.B", while
				// "Bob." returns "" and leaves "Bob".
				int index = characterName.LastIndexOf('.');
				string collectionName = characterName.Substring(index + 1);
				characterName = characterName.Substring(0, index);
				return collectionName;
			}
			else
			{
				// With no dot, characterName is left unchanged.
				return string.Empty;
			}
		}

		/// <summary>
		/// Finds an ItemType by ID. The inventory's ItemSetManagers are searched.
		/// </summary>
		/// <returns>The item type.</returns>
		/// <param name="inventory">Inventory.</param>
		/// <param name="id">Identifier.</param>
		public static ItemType GetItemType(InventoryBase inventory, ItemCollection itemCollection, uint id)
		{
			// An explicit collection takes precedence, so the inventory's managers are not
			// searched even when the ID is missing from that collection.
			if (itemCollection != null)
			{
				return GetItemTypeFromItemCollection(itemCollection, id);
			}
			else if (inventory != null)
			{
				// Managers are tried in hierarchy order and the first collection holding the ID
				// wins. Managers without a collection yield null and are passed over.
				var itemSetManagers = inventory.GetComponentsInChildren<ItemSetManager>();
				for (var i = 0; i < itemSetManagers.Length; i++)
				{
					var itemType = GetItemTypeFromItemCollection(itemSetManagers[i].ItemCollection, id);
					if (itemType != null) return itemType;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds an ItemType by ID. The itemCollection's ItemTypes is searched.
		/// </summary>
		/// <returns>The item type.</returns>
		/// <param name="id">Identifier.</param>
		public static ItemType GetItemTypeFromItemCollection(ItemCollection itemCollection, uint id)
		{
			if (itemCollection != null && itemCollection.ItemTypes != null)
			{
				// Find the matching item ID:
				for (int i = 0; i < itemCollection.ItemTypes.Length; i++)
				{
					var itemType = itemCollection.ItemTypes[i];
					if (itemType != null && itemType.ID == id) return itemType;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds an ItemType by name. The inventory's ItemSetManagers are searched.
		/// </summary>
		/// <returns>The item type.</returns>
		/// <param name="inventory">Inventory.</param>
		/// <param name="itemTypeName">Item type name.</param>
		public static ItemType GetItemType(InventoryBase inventory, ItemCollection itemCollection, string itemTypeName)
		{
			if (itemCollection != null)
			{
				return GetItemTypeFromItemCollection(itemCollection, itemTypeName);
			}
			else if (inventory != null)
			{
				var itemSetManagers = inventory.GetComponentsInChildren<ItemSetManager>();
				for (var i = 0; i < itemSetManagers.Length; i++)
				{
					var itemType = GetItemTypeFromItemCollection(itemSetManagers[i].ItemCollection, itemTypeName);
					if (itemType != null) return itemType;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds an ItemType by name. The itemCollection's ItemTypes is searched.
		/// </summary>
		/// <returns>The item type.</returns>
		/// <param name="itemTypeName">Item type name.</param>
		public static ItemType GetItemTypeFromItemCollection(ItemCollection itemCollection, string itemTypeName)
		{
			if (itemCollection != null && itemCollection.ItemTypes != null)
			{
				// Find the matching item name:
				for (int i = 0; i < itemCollection.ItemTypes.Length; i++)
				{
					var itemType = itemCollection.ItemTypes[i];
					// This is an ordinal, case-sensitive match, so "Sword" does not find "sword".
					if (itemType != null && string.Equals(itemType.name, itemTypeName)) return itemType;
				}
			}
			return null;
		}

	}

}
