/*
 * A serializable record for one notification: an id for matching, an icon, countdown values, a
 * title, a message and a tint.
 */
using UnityEngine;

namespace almost
{
    [System.Serializable]
    public class NotificationData
    {
        public string id;
        public Sprite icon;
        public int timeTotal;
        public int timeRemaining;
        public string title;
        public string message;
        public Color color;
    }
}
