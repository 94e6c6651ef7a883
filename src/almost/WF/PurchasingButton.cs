/*
 * Shows one upgrade's next level in the shop and starts its store purchase. The display is
 * refreshed on enable and on every onUpgraded message, listening only while enabled. A successful
 * purchase broadcasts the upgrade and then adds one unit of it to the inventory.
 */
using com.ootii.Messages;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using almost.WF;

namespace almost.WF
{
    public class PurchasingButton : MonoBehaviour
    {
        public UpgradeItem item;
        public Text title,description;
        public Image preview;
        public Text price;

        private int currentLevel;

        private void OnEnable()
        {
            SetupButton();
            MessageDispatcher.AddListener("onUpgraded", OnUpgraded);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("onUpgraded", OnUpgraded);
        }

        private void OnUpgraded(IMessage rMessage)
        {
            SetupButton();
        }

        private void SetupButton()
        {
            // The owned quantity serves as the level, e.g. owning 2 shows the description and
            // preview for level 3.
            currentLevel = WFDB.inventory.Quantity(item);

            // Once the level reaches MaxUpgrades the button hides itself.
            if (currentLevel >= item.MaxUpgrades)
            {
                this.gameObject.SetActive(false);
            }

            title.text = item.ItemName;
            description.text = item.Description(currentLevel+1);
            preview.sprite = item.Preview(currentLevel+1);
            
        }

        public void PurchaseProduct()
        {
            // A false result from the store stops here; otherwise onPurchasedUpgrade goes out
            // before onAddItem, and the upgrade popup relies on that order.
            if (!AppStore.Purchase(item.ProductID)) return;
            MessageDispatcher.SendMessage(item, "onPurchasedUpgrade", null);
            MessageDispatcher.SendMessage(item, "onAddItem", 1);
        }
    }
}
