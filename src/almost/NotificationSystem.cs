/*
 * Maintains the on-screen notification list keyed by id. Show, update and hide events carry
 * ready-made data. The plant, delivery and production events carry lists that become one summary
 * notification per kind: a non-empty list adds or updates it, and an empty one removes it. Updates
 * change only the color, icon and message of the listed entry, so its timing fields keep the
 * values from when it was added.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using UnityEngine.UI;

namespace almost
{
    public class NotificationSystem : ListAdapter<NotificationData>
    {
        public CustomContentFitter contentFitter;
        public Sprite mites;
        public Sprite mold;
        public Sprite harvest;
        public Sprite thief;
        public Sprite product;
        public Sprite delivery;
        public Color harvesColor;
        public Color mites2Color;
        protected void OnEnable()
        {
            // Show and update share one handler, so showing an id that is already listed updates
            // that entry instead of adding a second one.
            EventHandler.RegisterEvent<NotificationData>("ShowNotification", OnUpdated);
            EventHandler.RegisterEvent<NotificationData>("HideNotification", OnRemoved);
            EventHandler.RegisterEvent<NotificationData>("UpdateNotification", OnUpdated);
            EventHandler.RegisterEvent<List<WeedObject>, string>("UpdatePlantNotifications", OnPlantNotifications);
            EventHandler.RegisterEvent<List<DeliveryObject>>("UpdateDeliveryNotifications", OnDeliveryNotifications);
            EventHandler.RegisterEvent<List<ProductionObject>>("UpdateProductionNotifications", OnProductionNotification);
        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<NotificationData>("ShowNotification", OnUpdated);
            EventHandler.UnregisterEvent<NotificationData>("HideNotification", OnRemoved);
            EventHandler.UnregisterEvent<NotificationData>("UpdateNotification", OnUpdated);
            EventHandler.UnregisterEvent<List<WeedObject>, string>("UpdatePlantNotifications", OnPlantNotifications);
            EventHandler.UnregisterEvent<List<DeliveryObject>>("UpdateDeliveryNotifications", OnDeliveryNotifications);
            EventHandler.UnregisterEvent<List<ProductionObject>>("UpdateProductionNotifications", OnProductionNotification);
        }

        private void OnRemoved(NotificationData noti)
        {
            // Matching by reference first and then by id lets callers hide a notification with a
            // fresh object carrying only the id, as the list handlers below do.
            NotificationData working = Data.Contains(noti) ? noti : Data.FirstOrDefault(h => h.id == noti.id);
            if (working != null)
            {
                RemoveItem(working);
            }
        }

        private void OnUpdated(NotificationData noti)
        {
            NotificationData current = Data.FirstOrDefault(h => h.id == noti.id);
            if (current != null)
            {
                current.color = noti.color;
                current.icon = noti.icon;
                current.message = noti.message;
                RefreshItem(current);
            }
            else
            {
                AddItem(noti);
            }
        }

        //PLANTS
        private void OnPlantNotifications(List<WeedObject> plantList, string type)
        {
            // The type string becomes the id, so each kind of plant problem has at most one entry;
            // for example, every "mold" event replaces the same notification.
            NotificationData n = new NotificationData()
            {
                id = type,
            };

            // A type not listed here leaves icon, message and color at their defaults, but the
            // entry is still added when the list is non-empty.
            switch (type)
            {
                case "mites":
                    n.icon = mites;
                    // Two or more plants give a count message, exactly one names that plant, and
                    // zero gives null. The null message is never shown because an empty list
                    // removes the entry. For example, three infested plants read "3 of your plants
                    // are infested with spider mites!".
                    n.message = plantList.Count > 1 ? $"{plantList.Count} of your plants are infested with spider mites!" : plantList.Count > 0 ? $"Your {plantList[0].ItemName} is infested with spider mites!" : null;
                    n.color = Color.red;
                    break;
                case "mites2":
                    n.icon = mites;
                    n.message = plantList.Count > 1 ? $"{plantList.Count} of your plants are infested with russet mites!" : plantList.Count > 0 ? $"Your {plantList[0].ItemName} is infested with russet mites!" : null;
                    n.color = mites2Color;
                    break;
                case "mold":
                    n.icon = mold;
                    n.message = plantList.Count > 1 ? $"{plantList.Count} of your plants are getting moldy!" : plantList.Count > 0 ? $"Your {plantList[0].ItemName} is getting moldy!" : null;
                    n.color = Color.black;
                    break;
                case "harvest":
                    n.icon = harvest;
                    n.message = plantList.Count > 1 ? $"{plantList.Count} of your plants are ready for harvest!" : plantList.Count > 0 ? $"Your {plantList[0].ItemName} is ready for harvest!" : null;
                    n.color = harvesColor;
                    break;
            }

            if (plantList.Count > 0)
                OnUpdated(n);
            else
                OnRemoved(n);
        }
        private void OnDeliveryNotifications(List<DeliveryObject> list)
        {
            // All deliveries share the fixed id "delivery". One waiting delivery shows the
            // dropzone message; more show the count.
            NotificationData n = new NotificationData()
            {
                id = "delivery"
            };
            n.icon = delivery;
            n.message = list.Count > 1 ? $"{list.Count.ToString()} deliveries are ready for pickup!" : list.Count > 0 ?
                "You have a delivery waiting at the dropzone!" : null;
            n.color = Color.blue;
            if (list.Count > 0)
                OnUpdated(n);
            else
                OnRemoved(n);
        }
        private void OnProductionNotification(List<ProductionObject> list)
        {
            NotificationData n = new NotificationData()
            {
                id = "production"
            };
            n.icon = product;
            // Only the last production object in the list is named, whatever the count.
            n.message = list.Count > 0 ? $"Your {list[list.Count-1].itemData.Item.ItemName} production cycle is complete!" : null;
            n.color = Color.cyan;
            if (list.Count > 0)
                OnUpdated(n);
            else
                OnRemoved(n);
        }
    }
}
