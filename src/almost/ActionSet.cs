/*
 * Holds an editable list of actions for an object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
	//--------------
	//ACTIONSCREEN
	//--------------

	[CreateAssetMenu(menuName = "InteractActions/ActionSet")]
	public class ActionSet: ScriptableObject
	{
		public List<ActionBase> actions = new	 List<ActionBase>();

		/// <summary>
		/// Both methods return the same stored list, unfiltered, and neither reads the character or
		/// the object.
		/// </summary>
		public List<ActionBase> GetAllActions(GameObject character, BO bo)
		{
			return actions;
		}

		public List<ActionBase> GetAvailableActions(GameObject character, BO bo)
		{
			return actions;
		}
	}
}
