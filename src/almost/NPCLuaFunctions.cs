/*
 * Lets dialogue Lua drive the behavior tree of the NPC last reported by the "OnDialog" event.
 * BTEvent sends an event to the tree and BTSetBool sets a variable on it. Both do nothing until an
 * NPC has been received. Registration with Lua and with the event lasts only from OnEnable to
 * OnDisable.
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
	public class NPCLuaFunctions : MonoBehaviour
	{



		public NPC npc;



		void OnEnable()
		{
			EventHandler.RegisterEvent<NPC>("OnDialog", OnDialog);
			Lua.RegisterFunction("BTEvent", this, SymbolExtensions.GetMethodInfo(() => BTEvent(string.Empty)));
			Lua.RegisterFunction("BTSetBool", this, SymbolExtensions.GetMethodInfo(() => BTSetBool(string.Empty, false)));
			// The time parameter is a double, matching how the Dialogue System's Lua passes
			// numbers to registered functions.
			Lua.RegisterFunction("Reaction", this, SymbolExtensions.GetMethodInfo(() => Reaction(string.Empty, double.NaN)));
		}

		void OnDisable()
		{
			EventHandler.UnregisterEvent<NPC>("OnDialog", OnDialog);
			Lua.UnregisterFunction("BTEvent");
			Lua.UnregisterFunction("BTSetBool");
			Lua.UnregisterFunction("Reaction");
		}



		void OnDialog(NPC npc)
		{
			this.npc = npc;
		}

		void BTEvent(string eventName)
        {
			if(npc == null)
            {
				return;
            }
			Debug.LogError("Received bt event " + eventName);
			npc.behaviorTree.SendEvent(eventName);
        }
		void BTSetBool(string variableName, bool value)
		{
			if (npc == null)
			{
				return;
			}
			npc.behaviorTree.SetVariableValue(variableName,value);
		}

		void Reaction(string reactionType, double time)
        {
			Debug.Log(reactionType + " " + time);
        }

	}
}
