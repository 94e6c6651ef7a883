/*
 * Info panel for a setup object that is not picked up and has a quality above zero. Initialize
 * creates one component panel per configured category, and OnSetupChanged fills each panel with
 * the first attached component of that category. While shown it listens for the global setup
 * change events, ignoring any setup other than the bound one. Data changes push the setup's
 * remaining water and capacity into every active value bar, then each panel redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Opsive.UltimateCharacterController.Game;
using Opsive.Shared.Game;
using Opsive.Shared.Events;
using System.Linq;

namespace almost
{
	public class SetupInfoUI : InfoUI
	{
		[Header("Setup General")]
		public Text setupName;

		protected List<ComponentInfoAdapter> componentPanels = new List<ComponentInfoAdapter>();
		public List<Category> componentTypes;
		public GameObject compPrefab;
		public Transform componentParent;

		protected ItemValueBar[] valueBars;

		protected override void Initialize()
		{
			if (isInitialized) return;
			isInitialized = true;

			foreach (Category category in componentTypes)
			{
				ComponentInfoAdapter adapter = Instantiate(compPrefab, componentParent).GetComponent<ComponentInfoAdapter>();
				if (adapter != null) { adapter.componentCategory = category; }
				componentPanels.Add(adapter);
				// Each panel starts empty until a setup is assigned.
				adapter.Setup(null);
			}
		}

		protected override void Show()
		{
			base.Show();
			AssignSetup(bo as SetupObject);
			// Handlers are registered after AssignSetup fills the panel directly; Hide removes
			// them before the base clears bo.
			EventHandler.RegisterEvent<SetupObject>("OnSetupChanged", OnSetupChanged);
			EventHandler.RegisterEvent<SetupObject>("OnSetupDataChanged", OnDataChanged);
		}

		protected override void Hide()
		{
			EventHandler.UnregisterEvent<SetupObject>("OnSetupChanged", OnSetupChanged);
			EventHandler.UnregisterEvent<SetupObject>("OnSetupDataChanged", OnDataChanged);
			base.Hide();
		}
		protected SetupObject setup;
		public void AssignSetup(SetupObject setup)
		{
			this.setup = setup;
			OnSetupChanged(setup);
		}

		public override bool IsCompatibleBO(BO bo)
		{
			// Setups with zero quality are rejected and, when one is targeted, the open panel
			// hides.
			return bo is SetupObject && !(bo as SetupObject).IsPickedUp && (bo as SetupObject).itemData.Quality > 0;
		}

		public virtual void OnSetupChanged(SetupObject setup)
		{
			if (this.setup != setup) return;


			setupName.text = setup.itemData.Item.ItemName.ToUpper();
			for (int i = 0; i < componentPanels.Count; i++)
			{
				ComponentInfoAdapter panel = componentPanels[i];
				// Without setup data the panels keep whatever they showed before.
				if (setup.Data != null)
				{
					// Picks the first attached component whose item is a ComponentItem of the
					// panel's category, or null when none matches, which the panel receives as is.
					ComponentData comp = setup.Data.attachedComponents.FirstOrDefault(c => c.GetItem<ComponentItem>() != null && c.GetItem<ComponentItem>().category == panel.componentCategory);
					panel.Setup(comp);
				}
			}
			OnDataChanged(setup);
		}


		public virtual void OnDataChanged(SetupObject setup)
		{
			if (this.setup != setup) return;
			for (int j = 0; j < componentPanels.Count; j++)
			{
				for (int i = 0; i < componentPanels[j].holders.Count; i++)
				{
					ItemHolder<ItemValue> holder = componentPanels[j].holders[i];
					// Only active holders are updated; ItemValueBar.UpdateValue changes numbers
					// only on a water capacity bar but redraws each one.
					if (holder.gameObject.activeInHierarchy)
					{
						ItemValueBar vBar = holder as ItemValueBar;
						vBar.UpdateValue(Value.Type.WaterCapacity, (int)setup.WaterRemaining, setup.WaterCapacity);
					}
				}
			}


			for (int i = 0; i < componentPanels.Count; i++)
			{
				// Panels redraw after all their bars have new values.
				componentPanels[i].UpdateView();
			}
		}
	}

}
