/*
 * Enters or leaves options mode on objects that support it. IsAvailable caches the target, and
 * actionMessage and StartAction then use that cached target.
 */
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/OptionsMode")]
	public class ActionOptionsMode : ActionBO
	{
		IOptionsMode options;
		public bool enterOptions;
		
		public override string actionMessage {
			get { if (options != null)
				return options.OptionsMessage;
				return "";
			}
		}
		
		public override bool IsAvailable(GameObject player, BO bo)
		{
			if (bo is IOptionsMode)
			{	
				options = bo as IOptionsMode;
				// Offered only when it would change the mode; for example, an enterOptions asset
				// is hidden while the object is already in options mode.
				if (enterOptions != options.OptionsMode)
					return true;
			}
			return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			if (options != null)
				options.OptionsMode = enterOptions;
		}
	}
}
