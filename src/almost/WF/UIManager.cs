/*
 * Turns game messages into popups. Each handler registered in OnEnable reads the message's Data or
 * Sender, casts it to the expected type, and passes it to a Show method. That method fetches a
 * named popup, fills its labels, images and buttons, then queues it or shows it. Several popups
 * carry buttons that send further messages back, such as cash awards.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;

namespace almost.WF
{
    public class UIManager : MonoBehaviour
    {
        public MR mr;
        public UIView purchashingUI;

        private void OnEnable()
        {
            // Handlers cast with as, so a payload of another type arrives as null.
            MessageDispatcher.AddListener("onReward", OnReward);
            MessageDispatcher.AddListener("onResumeGame", OnResumeGame);
            MessageDispatcher.AddListener("showUnlockedProduct", OnUnlockedProduct);
            MessageDispatcher.AddListener("onShowProduct", OnShowProduct);
            MessageDispatcher.AddListener("onPurchasedUpgrade", OnPurchasedUpgrade);
            MessageDispatcher.AddListener("showNotification", OnShowNotification);
            MessageDispatcher.AddListener("onRevealAchievement", OnRevealAchievement);
            MessageDispatcher.AddListener("onUnlockAchievement", OnUnlockAchievement);

        }

        private void OnUnlockAchievement(IMessage rMessage)
        {
            Achievement achieve = rMessage.Data as Achievement;
            string message = "Achievement Unlocked!";

            ShowAchievementNotification(achieve, message, "AchievementPopup");

        }

        private void OnRevealAchievement(IMessage rMessage)
        {
            Achievement achieve = rMessage.Data as Achievement;
            string message = "New Achievement Available!";

            ShowAchievementNotification(achieve, message, "AchievementPopup2");
        }

        private void OnPurchasedUpgrade(IMessage rMessage)
        {
            // The upgrade travels as the message Sender, since PurchasingButton sends it as sender
            // with null data.
            WFItem item = rMessage.Sender as WFItem;
            ShowPurchasedUpgrade(item);
        }

        private void OnShowNotification(IMessage rMessage)
        {
            string message = rMessage.Data as string;
            ShowNotification(message, true);
        }

        private void OnUnlockedProduct(IMessage rMessage)
        {
            

            // Both branches pass the message Data on as the unlocked product.
            if (rMessage.Sender as ProductScript != null) {
                ShowNewProduct(rMessage.Data as ProductItem);
            }
            else
            {
                ShowNewProduct(rMessage.Data as ProductItem);
            }
        }

        private void OnUnlockedProductTest(IMessage rMessage)
        {
            ProductItem product = rMessage.Data as ProductItem;
            ShowNewProduct(product.makesProduct);
        }

        private void OnResumeGame(IMessage rMessage)
        {
            var prod = rMessage.Data as ProductManager.IdleData;
            ShowResumePopup(prod);
        }

        private void OnReward(IMessage rMessage)
        {
            var data = rMessage.Data as LevelReward;
            // Rewards without a rewardItem show no popup.
            if (data.rewardItem != null)
                ShowLevelUpReward(data);
        }



        private void OnShowProduct(IMessage rMessage)
        {
            ProductItem data = rMessage.Data as ProductItem;
            ShowProductDetails(data);
        }

        private void ShowNewProduct(ProductItem productItem)
        {
            // Stops on a null product, which prevents a failure when MakesProduct is read below.
            if (productItem == null)
            {
                Debug.LogError("New Product Missing");
                return;
            }
            var popup = UIPopup.GetPopup("NewProductPopup");

            // The popup prefab must carry a NewProductPopup component, which receives the
            // product's sprites here.
            var newPop = popup.GetComponent<NewProductPopup>();
            newPop.SetMergeProduct(productItem);

            popup.Data.SetLabelsTexts(
                    "You've developed a new product!",
                    productItem.MakesProduct.ItemName
            );

            UIPopupManager.AddToQueue(popup);
        }

        private void ShowProductDetails(ProductItem productItem)
        {
            var popup = UIPopup.GetPopup("ProductPopup");

            popup.Data.SetImagesSprites(productItem.sprite);
            popup.Data.SetLabelsTexts(
                    productItem.ItemName
            );

            UIPopupManager.AddToQueue(popup);
        }

        private void ShowResumePopup(ProductManager.IdleData data)
        {
            var popup = UIPopup.GetPopup("ResumePopup");

            // Cash is truncated to int for display, e.g. 150.7 becomes 150.
            popup.Data.SetLabelsTexts(
                "Hey, you're back!",
                "You've Earned: ",
                WFHelp.FormatedCashString((int)data.cashMade),
                WFHelp.FormatedTimeString(data.secondsPassed) + "/" + WFHelp.FormatedTimeString(data.maxIdleTime) + "h"
                );
            // The cast applies before the multiplication, so 150.7 earned is passed as 300 for the
            // doubled label.
            popup.Data.SetButtonsLabels(
                ("Get $" + WFHelp.FormatedCashString((int)data.cashMade * 2)).ToUpper(),
                "Double Max Idle Time".ToUpper(),
                ""
            );

            // Callbacks pair with the button labels by position: the first asks for an ad
            // multiplier, the second awards cash and opens the purchasing view, the third only
            // awards the cash.
            popup.Data.SetButtonsCallbacks(
                () => {
                    Debug.Log("ShowAd and then award cash using adsmanager");
                    MessageDispatcher.SendMessage(this, "multiplyCashAd", data.cashMade);
                    
                },
                () => {

                    MessageDispatcher.SendMessage(this, "onMakeMoney", data.cashMade);
                    purchashingUI.Show(false);
                },
                () => {
                    MessageDispatcher.SendMessage(this, "onMakeMoney", data.cashMade);
                }
            );

            UIPopupManager.AddToQueue(popup);
        }

        private void ShowLevelUpReward(LevelReward reward)
        {
            var popup = UIPopup.GetPopup("LevelUpPopup");
            popup.Data.SetLabelsTexts(
                "Welcome to \nLevel " + mr.Data.level + "!",
                "+1",
                "YOU'VE RECEIVED ",
                reward.rewardItem.ItemName.ToUpper()
            );
            popup.Data.SetImagesSprites(reward.rewardItem.sprite);
            // The second argument is the queue flag, as ShowNotification's addToQueue parameter
            // passes into the same position.
            UIPopupManager.ShowPopup(popup, true, false);
        }

        private void ShowPurchasedUpgrade(WFItem item)
        {
            var upgrade = item as UpgradeItem;
            // PurchaseProduct sends onPurchasedUpgrade before onAddItem, so the new unit is not
            // yet counted here; adding 1 names the level just bought.
            int currentQuantity = mr.inventory.Quantity(item) + 1;
            var popup = UIPopup.GetPopup("UpgradePopup");
            popup.Data.SetLabelsTexts(
                "CONGRATS ON YOUR NEW PURCHASE!",
                "You will "+upgrade.Description(currentQuantity).ToLower()+" from now on!"
                );
            popup.Data.SetImagesSprites(
                upgrade.sprite
                );
            UIPopupManager.ShowPopup(popup, true, false);
        }

        public void ShowNotification(string message, bool addToQueue)
        {
            var popup = UIPopup.GetPopup("Notification");
            popup.Data.SetLabelsTexts(
                message
            );
            UIPopupManager.ShowPopup(popup, addToQueue, false);

        }

        private void ShowAchievementNotification(Achievement achieve, string message, string popupName)
        {

            var popup = UIPopup.GetPopup(popupName);
            // A new sprite is built from the whole icon texture with a centred pivot on every
            // call.
            var achieveImageSprite = Sprite.Create(achieve.icon, new Rect(0, 0, achieve.icon.width, achieve.icon.height), Vector2.one * .5f);

            popup.Data.SetImagesSprites(
                achieveImageSprite
            );
            popup.Data.SetLabelsTexts(
                message,
                achieve.Title
            );
            UIPopupManager.ShowPopup(popup, true, false);
        }
    }
}
