/*
 * A singleton giving access to the HUD sliding inventory and the vertical action UI. Each is found
 * by a scene search on first use and then cached.
 */
using UnityEngine;
using Opsive.Shared.Events;
using UnityEngine.UI;

namespace almost
{
    public class UI : Singleton<UI>
    {
        private HUDSlidingInventory inventory;
        private ActionUIVertical action;
        public HUDSlidingInventory HudInventory
        {
            get
            {
                // Unity's null check also reads true for a destroyed object, so the search repeats
                // once the cached one is gone. Assigning null forces a new search.
                if (inventory == null)
                {
                    inventory = FindObjectOfType<HUDSlidingInventory>();
                }
                return inventory;
            }
            set
            {
                inventory = value;
            }
        }
        public ActionUIVertical ActionUI
        {
            get
            {
                if (action == null)
                {
                    action = FindObjectOfType<ActionUIVertical>();
                }
                return action;
            }
            set
            {
                action = value;
            }
        }
    }
}
