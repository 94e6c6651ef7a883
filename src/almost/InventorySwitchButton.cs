/*
 * Each button owns one inventory container. Clicking it broadcasts that container on the global
 * OnChangeInventorySource event, and every enabled button, this one included, highlights itself
 * only if the broadcast container is its own.
 */
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class InventorySwitchButton : MonoBehaviour
    {
        public Image selectedImage;
        InventoryContainer inventory;
        public bool IsSelected { get; set; }

        protected virtual void OnEnable()
        {
            Opsive.Shared.Events.EventHandler.RegisterEvent<InventoryContainer>("OnChangeInventorySource", ChangeInventorySource);
        }

        protected virtual void OnDisable()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent<InventoryContainer>("OnChangeInventorySource", ChangeInventorySource);
        }

        public void Setup(InventoryContainer baseInventory)
        {
            if (gameObject == null)
                return;

            // A button with no inventory is hidden.
            if (baseInventory == null)
                gameObject.SetActive(false);
            else
                gameObject.SetActive(true);

            inventory = baseInventory;
        }

        public void ChangeInventorySource(InventoryContainer baseInventory)
        {
            // This is a reference comparison, so two buttons set up with the same container would
            // both be highlighted.
            SetActive(baseInventory == inventory);
        }


        private void SetActive(bool isActive)
        {
            IsSelected = isActive;
            selectedImage.enabled = isActive;
        }


        public void OnClick()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent<InventoryContainer>("OnChangeInventorySource", inventory);
        }
    }
}
