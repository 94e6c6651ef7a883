/*
 * A task notification list keyed by id, with a dictionary mirroring the shown items. Update adds
 * an unseen id or copies new values onto the stored instance; hide removes by id.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class TaskNotificationSystem : ListAdapter<NotificationData>
    {
        Dictionary<string, NotificationData> nDic = new Dictionary<string, NotificationData>();
        protected void OnEnable()
        {
            EventHandler.RegisterEvent<NotificationData>("UpdateTaskNotification", OnUpdated);
            EventHandler.RegisterEvent<NotificationData>("HideTaskNotification", OnRemoved);
        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<NotificationData>("UpdateTaskNotification", OnUpdated);
            EventHandler.UnregisterEvent<NotificationData>("HideTaskNotification", OnRemoved);
        }

        private void OnRemoved(NotificationData noti)
        {
            //have to find active notification by id
            NotificationData target = null;
            // If the id is absent, target stays null, so hiding an unknown id does nothing. A null
            // id makes the dictionary throw.
            nDic.TryGetValue(noti.id, out target);
            if (target != null)
            {
                nDic.Remove(noti.id);
                RemoveItem(target);
            }
        }

        private void OnUpdated(NotificationData noti)
        {
            NotificationData cn = null;
            nDic.TryGetValue(noti.id, out cn);
            if (cn != null)
            {
                // Timing fields are copied as well so countdown refreshes reach the view. The
                // title is not copied, so it keeps its first value.
                cn.color = noti.color;
                cn.icon = noti.icon;
                cn.message = noti.message;
                cn.timeTotal = noti.timeTotal;
                cn.timeRemaining = noti.timeRemaining;
                RefreshItem(cn);
            }
            else
            {
                nDic.Add(noti.id, noti);
                AddItem(noti);
            }
        }
    }
}
