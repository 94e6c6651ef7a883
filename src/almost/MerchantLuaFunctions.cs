/*
 * Exposes a merchant's stock to dialogue Lua. While enabled, it registers HasItem, GetItemName,
 * GetPrice, CanAfford and Purchase, and it unregisters them when disabled. The merchant comes from
 * the "OnDialog" event and becomes null when the talking NPC is not an NPCMerchant. Each Lua
 * function looks the item up by id through GetItem and falls back to false, empty text or "OUT"
 * when there is no merchant or no match. Purchase spends the player's cash and adds the item to
 * the player's inventory. It reports the outcome through the purchaseSuccess Lua variable and a
 * hint.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;

using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.Utility;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.SurfaceSystem;
using ACTk.Runtime;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Wrappers;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
	public class MerchantLuaFunctions : MonoBehaviour
	{



		public NPCMerchant npc;





		void OnEnable()
		{
			EventHandler.RegisterEvent<NPC>("OnDialog", OnDialog);
			// The lambdas are never run; they only let GetMethodInfo pick out each method, so the
			// string.Empty arguments carry no meaning.
			Lua.RegisterFunction("HasItem", this, SymbolExtensions.GetMethodInfo(() => HasItem(string.Empty)));
			Lua.RegisterFunction("GetItemName", this, SymbolExtensions.GetMethodInfo(() => GetItemName(string.Empty)));
			Lua.RegisterFunction("GetPrice", this, SymbolExtensions.GetMethodInfo(() => GetPrice(string.Empty)));
			Lua.RegisterFunction("CanAfford", this, SymbolExtensions.GetMethodInfo(() => CanAfford(string.Empty)));
			Lua.RegisterFunction("Purchase", this, SymbolExtensions.GetMethodInfo(() => Purchase(string.Empty)));
		}

		void OnDisable()
		{
			EventHandler.UnregisterEvent<NPC>("OnDialog", OnDialog);
			Lua.UnregisterFunction("HasItem");
			Lua.UnregisterFunction("GetItemName");
			Lua.UnregisterFunction("GetPrice");
			Lua.UnregisterFunction("CanAfford");
			Lua.UnregisterFunction("Purchase");
		}



		void OnDialog(NPC npc)
		{
			this.npc = npc as NPCMerchant;
		}

		InventoryItem GetItem(string itemID)
        {
			if (npc != null)
			{
				// Returns the first entry with a matching id, so duplicate ids resolve to the
				// earliest one.
				return npc.inventory.inventory.FirstOrDefault(i => i.id == itemID);
			}
			return null;
		}
		string GetItemName(string itemID)
		{
			InventoryItem item = GetItem(itemID);
			if (item != null)
			{
				return item.Item.ItemName;
			}
			return "";
		}
		bool HasItem(string item)
        {
			InventoryItem itemInv = GetItem(item);
			if(itemInv != null)
			{
				// An entry that is present with zero quantity still counts as not having the item.
				return itemInv.Quantity > 0;
			}

			return false;


		}
		string GetPrice(string item)
        {
			InventoryItem itemInv = GetItem(item);
			if (itemInv != null)
			{
				// For example, a price of 25 becomes "[$25]" wrapped in a color tag.
				return ColorPrice("[$" + itemInv.Item.Price.ToString() + "]");
			}
			return "OUT";
		}

		string ColorPrice(string price)
		{
			return "<color=#70FF8EFF>" + price + "</color>";
		}
		bool CanAfford(string item)
        {
			InventoryItem itemInv = GetItem(item);
			if (itemInv != null)
			{
				// Equal cash is enough: 50 cash affords an item priced 50.
				return Main.Instance.Cash >= itemInv.Item.Price;
			}
			return false;
		}
		bool Purchase(string item)
		{
			InventoryItem itemInv = GetItem(item);
			if (itemInv != null)
			{
				if (Main.Instance.SpendCash(itemInv.Item.Price))
				{
					// A ShopItem's own Quantity replaces the default of 1, so one purchase at a
					// single price can add several units.
					int quantity = 1;
					ShopItem si = itemInv.Item as ShopItem;
					if ( si != null)
                    {
						quantity = si.Quantity;
                    }
					Main.Instance.Inventory.Add(itemInv.Item, itemInv.SimpleQuality, quantity);
					MasterAudio.PlaySound3DAtTransformAndForget("buy", transform);

					PixelCrushers.DialogueSystem.DialogueLua.SetVariable("purchaseSuccess", true);
					EventHandler.ExecuteEvent("ShowHint", new HintData() { instant = true, message = "Purchased " + itemInv.Item.ItemName.ToUpper(), timeShown = 2 });
				}
                else
                {
					PixelCrushers.DialogueSystem.DialogueLua.SetVariable("purchaseSuccess", false);
					EventHandler.ExecuteEvent("ShowHint", new HintData() { instant = true, message = "not enough cash!".ToUpper(), timeShown = 2 });
					MasterAudio.PlaySoundAndForget("error");
				}

			}
			else
			{
				Debug.Log("purchase item " + item + " is null");
			}

			return false;
		}

		



	}
}
