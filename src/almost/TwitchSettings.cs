/*
 * Serializable options for the chat integration. They hold spawn switches per audience type, chat
 * and notification toggles, and one role permission entry per feature.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [System.Serializable]
    public class TwitchSettings
    {
        /// <summary>
        /// The spawn flags all start off. They gate the join and subscription handlers in Twitcher.
        /// </summary>
        public bool spawnViewers = false;
        public bool spawnFollowers = false;
        public bool spawnSubscribers = false;

        public List<TwitchViewerPermissions> permissions = new List<TwitchViewerPermissions>();

        public bool replyInChat = true;
        public bool showNotifications = true;
        public bool showOverlay = true;
        public bool showSpeech = true;
    }

    /// <summary>
    /// Role permissions for one feature. Every role flag defaults to true, so a newly added feature
    /// is open to everyone until it is restricted.
    /// </summary>
    [System.Serializable]
    public class TwitchViewerPermissions
    {
        /// <summary>
        /// Holds the feature's name. Twitcher matches entries to features and keys its lookup by
        /// this value.
        /// </summary>
        public string featureID;
        public bool IsBroadcaster = true;
        public bool IsModerator = true;
        public bool IsVip = true;
        public bool IsSubscriber = true;
        public bool IsViewer = true;
        public bool IsEnabled = true;
    }

}
