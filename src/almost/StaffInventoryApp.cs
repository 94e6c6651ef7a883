/*
 * Lets the player move stock between the shop's inventory and the selected staff member's
 * inventory from inside StaffApp. Primary is the shop inventory, restricted by Filter to strains
 * with weed, pots, supplements and merch-category items. Secondary is the staff member's own
 * inventory, without categories. OnShow activates the tabs and panels, runs the base show, then
 * sets up categories from the last parent category or the first available one; OnHide hides them
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using System.Linq;

namespace almost
{    public class StaffInventoryApp : InventoryApp
    {
        public StaffApp staffApp;

        public GameObject catTab;
        public GameObject subTab;

        Shop shop;
        public ParentCategory merchCat;

        protected override void OnEnable() {
            base.OnEnable();
        }
        protected override void OnDisable() {
            base.OnDisable();
        }
        public override void OnShow( App app, object paramData ) {
            // Returns early when already shown, so categories are not reset.
            if ( IsShown ) {
                return;
            }

            shop = staffApp.shop;

            catTab.SetActive( true );
            primary.gameObject.SetActive( true );
            secondary.gameObject.SetActive( true );

            base.OnShow( app, paramData );


            if ( primary.parentCat != null ) {
                primary.SetupCategories( primary.parentCat as ParentCategory, null );
            }
            else {
                var parentCat = primary.FirstAvailableCat as ParentCategory;
                // Without any parent category, category setup is skipped and the panels stay
                // shown.
                if ( parentCat == null )
                    return;
                if ( primary ) {
                    primary.SetupCategories( parentCat, null );
                }
            }
        }

        public override void OnHide() {
            base.OnHide();

            primary.gameObject.SetActive( false );
            secondary.gameObject.SetActive( false );


            catTab.SetActive( false );

        }
        protected override void OnCategoryChanged( Category cat ) {
            Debug.Log( "OnCategory Changed " + cat );
            // Choosing a parent category that has subcategories re-raises the event with its first
            // subcategory; a parent with none updates only lastPCat.
            if ( cat.categoryType == Category.Type.Parent ) {
                lastPCat = cat as ParentCategory;
                if ( lastPCat != null && lastPCat.subCategories.Count > 0 ) {
                    lastSubCat = lastPCat.subCategories[0];

                    EventHandler.ExecuteEvent<Category>( app.gameObject, "OnCategoryChanged", lastSubCat );
                    return;
                }
            }
            else
                lastSubCat = cat;
        }
        public override void GetInventories( GameObject player ) {
            shop = staffApp.shop;
            Primary = shop.shopInventory;

            // Needs StaffApp.selectedStaff to be set; the staff manager supplies that staff
            // member's inventory.
            Secondary = staffApp.shop.staffManager.GetStaff( staffApp.selectedStaff ).Inventory;

            primary.SetFiter( new InventoryContainerUI.FilterInventory( Filter ) );
            secondary.ignoreCats = true;
        }

        public override List<Category> GetCategories( InventoryContainer inv1, InventoryContainer inv2 ) {
            List<ParentCategory> pCats = new List<ParentCategory>();
            if ( inv1 != null ) {
                // Only the first container's categories count; they come from its filtered items
                // and are deduplicated, then sorted by priority.
                var primaryCats = inv1.GetParentCategories( Filter( inv1.inventory ) );
                pCats = pCats.Concat( primaryCats ).Distinct().ToList();
            }

            pCats = pCats.OrderBy( c => c.priority ).ToList();
            return pCats.Cast<Category>().ToList();
        }

        List<InventoryItem> Filter( List<InventoryItem> inventory ) {
            return inventory.FindAll( x =>
                ( x.Item != null && x.Item is StrainItem && ( x.Item as StrainItem ).weed != null )
                || x.Item is PotItem
                || x.Item is SupplementItem
                || ( x.Item != null && x.Item.parentCategory == merchCat ) );
        }




    }
}
