using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace almost
{
    //-----------
    //ACTIONS
    //-----------

    [CreateAssetMenu(menuName = "InteractActions/ReplaceComponents")]
    public class ActionReplaceComponent : ActionShowInventory
    {
        BO bo;

        public override bool IsAvailable (GameObject player, BO bo) {
        // The cast yields null for objects that are not a SetupObject, so those are rejected
        // before OptionsMode is read.
        if (bo == null || bo.IsPickedUp || !(bo is SetupObject) || !(bo as SetupObject).OptionsMode)
			return false;
    
		return true;
        }

		public override void StartAction (GameObject player, BO bo) {

			// Stored so the filter can compare items against this object's requirement.
			this.bo = bo;
        Singleton<UI>.Instance.HudInventory.Show(player, category, bo.gameObject, FilterInventory);
        }

        List<InventoryItem> FilterInventory(List<InventoryItem> inventory) {

        // Keeps only shop items that fit the requirement of the targeted object's own item.
        return inventory.FindAll(
			i => (i.Item as ShopItem) != null && (i.Item as ShopItem).DoesItemFitRequirement(bo.itemData.GetItem<ShopItem>())
		).ToList();
    }
    }
}
