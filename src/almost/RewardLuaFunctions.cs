/*
 * Grants named reward loadouts from dialogue Lua through the registered GiveLoad function.
 * GiveLoad takes the first loadout in the inspector list with that name, or logs and stops if none
 * matches. AddItemsToInventory then gives the loadout's items to the player, adds its seeds to a
 * shop inventory, and credits its cash and XP. One alert follows: a count when there are several
 * items, otherwise a line naming the single item along with any cash and XP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Utility;
using Opsive.UltimateCharacterController.Demo.Utility;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.SurfaceSystem;
using ACTk.Runtime;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Wrappers;

using System.Linq;

namespace almost
{
	public class RewardLuaFunctions : MonoBehaviour
	{

		public List<InventoryLoadout> loadouts;


		void OnEnable()
		{
			Lua.RegisterFunction("GiveLoad", this, SymbolExtensions.GetMethodInfo(() => GiveLoad(string.Empty)));

		}

		void OnDisable()
		{
			Lua.UnregisterFunction("GiveLoad");
		}


		public void GiveLoad(string loadName)
		{
			InventoryLoadout load = loadouts.FirstOrDefault(i=>i.loadName == loadName);
			if(load == null)
            {
				Debug.LogError("Loadout " + loadName + " is missing");
				return;
            }
			AddItemsToInventory(load);
			// For example, one item with 100 cash and 0 xp gives "YOU'VE RECEIVED A <name> +
			// $100!"; with two or more items, cash and XP are not mentioned.
			if (load.items.Count > 1)
			{
				DialogueManager.ShowAlert(ColorString("#085EE3FF", load.items.Count.ToString() + " NEW ITEMS ADDED TO INVENTORY"));
            }
            else
            {
				// items[0] is read only when the loadout has exactly one item; otherwise no item is named.
				string str = load.items.Count == 1 ? "YOU'VE RECEIVED A " + load.items[0].Item.ItemName : "YOU'VE RECEIVED";
				if (load.cash > 0)
				{
					str += " + $" + load.cash.ToString();
				}
				if(load.xp > 0)
                {
					str += " + " + load.xp.ToString() + "XP";
				}
				str += "!";

				DialogueManager.ShowAlert(ColorString("#085EE3FF",str));
			}


		}

		private void AddItemsToInventory(InventoryLoadout load)
		{

			foreach (InventoryItem item in load.items)
			{
				Singleton<Main>.Instance.Inventory.Add(item.Item, item.SimpleQuality, item.Quantity);
			}

			foreach (InventoryItem item in load.seeds)
			{
				// Each seed entry's item is cast to StrainItem and passed to WeedDB's GetSeed, and
				// the result goes into the shops entry at index 1.
				Singleton<MI>.Instance.shops[1].shopInventory.Add(Singleton<WeedDB>.Instance.GetSeed(item.Item as StrainItem), item.SimpleQuality, item.Quantity);
			}
			if(load.cash > 0)
            {
				Singleton<Main>.Instance.EarnCash(load.cash);
			}
			if (load.xp > 0)
			{
				Singleton<Main>.Instance.EarnXP(null,load.xp);
			}



		}


		string ColorString(string color, string price)
		{
			return "<color=" + color + ">" + price + "</color>";
		}

	}
}
