/*
 * Gives dialogue Lua two yes/no checks, GotInventory and WannaSmoke, on the staff NPC from the
 * latest "OnDialog" event. Each check is false when that NPC is not an NPCStaff. Both are
 * registered with Lua on enable and removed on disable.
 */
using System;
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
	public class StaffLuaFunctions : MonoBehaviour
	{



		public NPCStaff npc;



		void OnEnable()
		{
			EventHandler.RegisterEvent<NPC>("OnDialog", OnDialog);
			Lua.RegisterFunction("GotInventory", this, SymbolExtensions.GetMethodInfo(() => GotInventory()));
			Lua.RegisterFunction("WannaSmoke", this, SymbolExtensions.GetMethodInfo(() => WannaSmoke()));
		}

		void OnDisable()
		{
			EventHandler.UnregisterEvent<NPC>("OnDialog", OnDialog);
			Lua.UnregisterFunction("GotInventory");
			Lua.UnregisterFunction("WannaSmoke");
		}



		void OnDialog(NPC npc)
		{
			// The cast yields null for non-staff NPCs, which clears any staff NPC left from an
			// earlier dialogue.
			this.npc = npc as NPCStaff;
		}

		bool GotInventory()
        {
			if(npc != null)
            {
				return npc.IsGotInventory();
            }
			return false;
        }

		bool WannaSmoke()
		{

			if (npc != null)
			{
				// The comparison is strictly below 5: a Stoned value of 4.9 gives true, and 5
				// gives false.
				return npc.Data.GetStat(Stat.Type.Stoned).value < 5;
			}
			return false;
		}


		string ColorPrice(string price)
		{
			return "<color=#70FF8EFF>" + price + "</color>";
		}







	}
}
