/*
 * Keeps the NPC from the latest "OnDialog" event and, when asked by type, opens the HUD inventory
 * for the player against that NPC, with a category and a filter. OnEnable and OnDisable tie the
 * event subscription to the component's enabled state. Start caches the player, so ShowInventory
 * needs both Start to have run and an OnDialog to have fired. "sample" shows joints from the
 * sample category. Any other type marks the customer's transaction as a deal and shows strain
 * items, using the category of the customer's wanted deal when both a shop and a wanted deal are
 * set.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Items.Actions;
using System.Collections.Generic;

namespace almost
{
    public class InventorySequenceHelper : Singleton<InventorySequenceHelper>
    {


        public HUDSlidingInventory hudInvenotry;

        public NPC currentNPC { get; set; }

        void OnEnable()
        {
            EventHandler.RegisterEvent<NPC>("OnDialog", OnDialog);
        }

        void OnDisable()
        {
            EventHandler.UnregisterEvent<NPC>("OnDialog", OnDialog);
        }
        GameObject player;
        void Start()
        {
            player = Singleton<Main>.Instance.Player;
            // The scene is searched only when nothing was assigned in the inspector.
            if (hudInvenotry == null)
            {
                hudInvenotry = FindObjectOfType<HUDSlidingInventory>();
            }

        }




        public void OnDialog(NPC npc)
        {
            currentNPC = npc;
        }

        public Category sampleCategory;
        public Category weedCategory;

        public void ShowInventory(string type)
        {
            // This is null when the current NPC is not an NPCCustomer; the sample branch checks
            // for that before setting the transaction.
            var customer = currentNPC as NPCCustomer;

            switch (type)
            {
                case "sample":
                    {
                        Debug.Log("showing inventory " + type);
                        if (customer) customer.transaction = NPCCustomer.Transaction.Sample;
                        Singleton<UI>.Instance.HudInventory.Show(player, sampleCategory, currentNPC.gameObject, FilterJoints);
                    }
                    break;

                default:
                    {
                        Debug.Log("showing inventory " + type);
                        customer.transaction = NPCCustomer.Transaction.Deal;

                        if (customer.shop != null && customer.wantedDeal != null)
                        {

                            Singleton<UI>.Instance.HudInventory.Show(player, customer.wantedDeal.item.Item.category, customer.gameObject, FilterWeed);
                        }
                        else
                        {
                            Singleton<UI>.Instance.HudInventory.Show(player, weedCategory, customer.gameObject, FilterWeed);
                        }
                    }
                    break;
            }
        }

        public virtual List<InventoryItem> FilterWeed(List<InventoryItem> inventory)
        {
            // Keeps entries whose item is a StrainItem with a null weed field. For example, given
            // a strain with weed unset, a strain with weed set, and a joint, only the first
            // passes.
            return inventory.FindAll(s => s.Item as StrainItem != null && ((s.Item as StrainItem).weed == null));
        }

        public virtual List<InventoryItem> FilterJoints(List<InventoryItem> inventory)
        {
            return inventory.FindAll(s => s.Item as JointItem != null);
        }

    }
}
