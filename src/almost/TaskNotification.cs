/*
 * Draws everything the base notification draws, then adds the notification's title text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{
    public class TaskNotification : BaseNotification
    {
        public Text title;
        public override void RefreshViews()
        {
            base.RefreshViews();
            title.text = item.title;
        }
    }
}
