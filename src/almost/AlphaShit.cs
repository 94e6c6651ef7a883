/*
 * Grants a one-time item bundle: when the I, O and P keys are all held in the same frame, every
 * entry in loadout and weed is added to the shop at index 1 of the MI singleton, and then
 * ASS.AutoSave is called. Strain entries in loadout are added as the seed WeedDB returns for them,
 * not as the strain itself. The cheated flag stops any repeat for the life of this instance.
 */
using Opsive.Shared.Events;
using UnityEngine;
using System.Collections.Generic;
namespace almost
{
    public class AlphaShit : MonoBehaviour
    {
        public static int version = 1;
        public bool deleteData;


        public List<InventoryItem> loadout;
        public List<InventoryItem> weed;

        /// <summary>
        /// Set on the first grant; nothing shown saves it, so it starts false again in each new
        /// instance.
        /// </summary>
        bool cheated;
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public void OnSave()
        {
        }


        public void OnLoaded()
        {
        }
        public InventoryItem singleItem;

        void Update()
        {
            // Returns early so the grant happens once, even though the keys stay held across many
            // frames.
            if (cheated)
                return;




            // GetKey is true on every frame a key is down, so the three keys only need to overlap
            // in one frame; the order they are pressed in does not matter.
            if ( Input.GetKey(KeyCode.I)&&  Input.GetKey(KeyCode.O)&&   Input.GetKey(KeyCode.P))
            {
                cheated = true;
                EventHandler.ExecuteEvent<string>("ShowError", "you got them cheatcodes, huh?");
                foreach (InventoryItem inv in loadout)
                {
                    // A strain is swapped for its WeedDB seed, keeping the entry's quality and
                    // quantity.
                    if (inv.Item is StrainItem)
                    {
                        Singleton<MI>.Instance.shops[1].shopInventory.Add(Singleton<WeedDB>.Instance.GetSeed(inv.Item as StrainItem), inv.SimpleQuality, inv.quantity);
                    }
                    else
                    { Singleton<MI>.Instance.shops[1].shopInventory.Add(inv.item, inv.SimpleQuality, inv.quantity); }
                }
                // Entries in weed go in as they are, with no seed lookup.
                foreach (InventoryItem inv in weed)
                { Singleton<MI>.Instance.shops[1].shopInventory.Add(inv.item, inv.SimpleQuality, inv.quantity); }

                ASS.AutoSave();
            }
        }
        /// <summary>
        /// Repeats the Update body without the key check or the cheated guard, so two calls add
        /// everything twice.
        /// </summary>
        void Cheat()
        {
            cheated = true;
            EventHandler.ExecuteEvent<string>("ShowError", "you got them cheatcodes, huh?");
            foreach (InventoryItem inv in loadout)
            {
                if (inv.Item is StrainItem)
                {
                    Singleton<MI>.Instance.shops[1].shopInventory.Add(Singleton<WeedDB>.Instance.GetSeed(inv.Item as StrainItem), inv.SimpleQuality, inv.quantity);
                }
                else
                { Singleton<MI>.Instance.shops[1].shopInventory.Add(inv.item, inv.SimpleQuality, inv.quantity); }
            }
            foreach (InventoryItem inv in weed)
            { Singleton<MI>.Instance.shops[1].shopInventory.Add(inv.item, inv.SimpleQuality, inv.quantity); }

            ASS.AutoSave();
        }

        /// <summary>
        /// Adds only singleItem with its own quality and quantity; it neither saves nor sets
        /// cheated.
        /// </summary>
        void AddItem()
        {
            Singleton<MI>.Instance.shops[1].shopInventory.Add(singleItem.item, singleItem.SimpleQuality, singleItem.quantity);

        }
    }







}
