/*
 * Staff screen with a staff list, a details panel and an action button that hires, fires or closes
 * an inventory view. Selecting a row raises "OnStaffClicked", which sets selectedStaff and
 * rebuilds the details and the button. Hire, Fire, SetJob and UpgradeSkill change the staff member
 * through the shop's staff manager, then refresh the row and details. Inventory mode swaps the
 * list and details for StaffInventoryApp.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class StaffApp : AppLogic
    {
        public StaffData selectedStaff { get; set; }
        public StaffListAdapter staffList;
        public StaffDetails staffDetails;

        public StaffInventoryApp inventoryApp;

        public InventoryItemActionButton actionButton;

        public PopupUI popup;

        bool inventoryMode;
        public Shop shop {
            get {
                return app.highOS.m_PC.Shop;
            }
        }


        protected override void RegisterListeners() {
            EventHandler.RegisterEvent<StaffItemHolder>( app.gameObject, "OnStaffClicked", OnStaffClicked );
        }
        protected override void UnRegisterListeners() {
            EventHandler.UnregisterEvent<StaffItemHolder>( app.gameObject, "OnStaffClicked", OnStaffClicked );
        }

        public override void OnShow( App app, object parameters ) {
            base.OnShow( app, parameters );

            // Set before filling the list, because StaffItemHolder.OnSelected reads this adapter's
            // app to raise its click event.
            staffList.app = this;
            staffList.SetItems( shop.staffManager.dataList );
            // Keeps the previous selection across reopenings; otherwise the first row is selected.
            if ( selectedStaff != null ) {
                staffList.SetActiveIndex( staffList.GetItemIndex( selectedStaff ) );
            }
            else {
                staffList.SetActiveIndex( 0 );
            }
            // Leaves inventory mode and rebuilds the details, which needs selectedStaff to be set
            // by now.
            ShowInventory( false );
        }

        public override void OnHide() {
            base.OnHide();

            if ( inventoryApp )
                inventoryApp.OnHide();
        }

        void OnStaffClicked( StaffItemHolder staffHolder ) {
            selectedStaff = staffHolder.item;
            UpdateStaffDetails();
        }

        void UpdateStaffDetails() {
            staffDetails.Show( this, selectedStaff );
            UpdateButton();
        }

        void UpdateButton() {
            // Checks run in priority order: inventory mode, player level below the unlock level,
            // hired, then hireable. A staff member who is not hired but whom the staff manager
            // reports as active gets a "CURRENTLY UNAVAILABLE" button with no action.
            if ( inventoryMode ) {
                actionButton.Setup( "DONE", () => ShowInventory( false ) );
                return;
            }
            if ( selectedStaff.Item.UnlockLevel > Singleton<Main>.Instance.Level ) {
                actionButton.Setup( $"REQUIRES LVL{selectedStaff.Item.UnlockLevel}", null );
                return;
            }
            if ( selectedStaff.Data.isHired ) {
                actionButton.Setup( $"FIRE {selectedStaff.Name.ToUpper()}", () => FirePopup() );
                return;
            }
            if ( !shop.staffManager.IsStaffActive( selectedStaff ) ) {
                actionButton.Setup( $"HIRE FOR ${selectedStaff.Salary}/DAY", () => Hire() );
                return;
            }

            actionButton.Setup( "CURRENTLY UNAVAILABLE", null );

        }
        void FirePopup() {
            // Fire runs only from the confirm button; the other button has no action.
            popup.ShowPopup( $"YOU'RE ABOUT TO FIRE {selectedStaff.Name.ToUpper()}!",
                             $"ARE YOU SURE OR JUST HIGH?",
                             $"FIRE {selectedStaff.Name.ToUpper()}",
                             "I'M HIGH",
                             () => Fire(), null
             );
        }
        public void Hire() {
            shop.staffManager.HireStaff( selectedStaff );
            staffList.RefreshItem( selectedStaff );
            UpdateStaffDetails();
        }

        public void Fire() {
            shop.staffManager.FireStaff( selectedStaff );
            staffList.RefreshItem( selectedStaff );
            UpdateStaffDetails();
        }

        public void UpgradeSkill( StatValue skillValue ) {
            // Spends one point and raises the skill by one, stores the data back as the staff
            // member's payload, refreshes the view, then informs the staff manager.
            selectedStaff.Data.points--;

            selectedStaff.Data.GetSkill( skillValue.type ).value++;
            selectedStaff.SetPayload<StaffStats>( selectedStaff.Data );
            UpdateStaffDetails();
            shop.staffManager.UpgradeSkill( selectedStaff );
        }

        public void SetJob( StatValue job ) {
            selectedStaff.Data.job = job;
            staffList.RefreshItem( selectedStaff );
            UpdateStaffDetails();
        }

        public void ShowInventory( bool isShow ) {
            if ( isShow ) {
                // Set before UpdateButton so the button reads DONE.
                inventoryMode = true;
                inventoryApp.OnShow( app, null );

                staffDetails.gameObject.SetActive( false );
                staffList.gameObject.SetActive( false );
                UpdateButton();

            }
            else {
                inventoryMode = false;
                inventoryApp.OnHide();
                staffDetails.gameObject.SetActive( true );
                staffList.gameObject.SetActive( true );

                UpdateStaffDetails();
            }
        }

    }
}
