/*
 * Editable row in a staff inventory. The minus, plus and DEL buttons and the quantity field each
 * send a "MoveItem" or "GetItem" event to the container's parent object, followed by
 * "OnItemClicked" for this row. RefreshViews keeps the field text equal to the item's quantity.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class StaffInventoryItemHolder : InventoryItemHolder
    {
        public InputField quantityInput;
        public InventoryItemActionButton[] buttons;
        private bool updateText;
        public override void OnInit( ListAdapter<InventoryItem> listAdapter, InventoryItem item ) {
            base.OnInit( listAdapter, item );
            // Buttons are bound by index, so the array needs at least three entries in this order.
            buttons[0].Setup( "-", Remove );
            buttons[1].Setup( "+", Add );
            buttons[2].Setup( "DEL", Delete );
        }

        public void OnTextValueChanged( string value ) {
            int quantity = ( int )ConvertText( value );
            if ( quantity < 0 ) {
                quantity = 0;
            }

            // The difference from the current count picks the event: with 5 held, typing 3 sends
            // MoveItem 2, typing 8 sends GetItem 3 and typing 5 sends GetItem 0.
            if ( quantity < item.Quantity ) {
                EventHandler.ExecuteEvent<InventoryItem, int>( container.parentObject, "MoveItem", item, item.Quantity - quantity );
            }
            else {
                EventHandler.ExecuteEvent<InventoryItem, int>( container.parentObject, "GetItem", item, quantity - item.Quantity );
            }
            EventHandler.ExecuteEvent<InventoryItemHolder>( container.parentObject, "OnItemClicked", this );
        }

        /// <summary>
        /// Clamps to 0–10000 and writes the clamped value back to the field. Empty or non-numeric
        /// text leaves the field as is and returns the current count.
        /// </summary>
        public float ConvertText( string value ) {
            int parsed;
            if ( !int.TryParse( value, out parsed ) ) {
                return item.Quantity;
            }
            // e.g. 25000 becomes 10000, and the field is rewritten to show 10000.
            float quantity = Mathf.Clamp( parsed, 0, 10000 );
            if ( ( int )quantity != parsed ) {
                updateText = false;
            }
            quantityInput.text = quantity.ToString();
            return quantity;
        }

        public override void RefreshViews() {
            base.RefreshViews();
            // Writes only when the text differs, so an unchanged field is not reassigned.
            if ( quantityInput.text != item.Quantity.ToString() ) {
                quantityInput.text = item.Quantity.ToString();
            }

        }

        /// <summary>
        /// Remove sends one unit away; Delete sends the whole count.
        /// </summary>
        void Remove() {
            EventHandler.ExecuteEvent<InventoryItem, int>( container.parentObject, "MoveItem", item, 1 );
            EventHandler.ExecuteEvent<InventoryItemHolder>( container.parentObject, "OnItemClicked", this );
        }

        void Add() {
            EventHandler.ExecuteEvent<InventoryItem, int>( container.parentObject, "GetItem", item, 1 );
            EventHandler.ExecuteEvent<InventoryItemHolder>( container.parentObject, "OnItemClicked", this );
        }

        void Delete() {
            EventHandler.ExecuteEvent<InventoryItem, int>( container.parentObject, "MoveItem", item, item.Quantity );
            EventHandler.ExecuteEvent<InventoryItemHolder>( container.parentObject, "OnItemClicked", this );
        }


    }
}
