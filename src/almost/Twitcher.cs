/*
 * Links the game to a Twitch chat through TwitchManager's client, turns chat and subscription
 * events into game events, and replies in chat. On "OnGameReady", OnLoaded restores the
 * ES3-serialized settings from PlayerPrefs once. It drops permissions for features that no longer
 * exist, adds all-true defaults for new ones, then builds the feature-set lookup and the bot list.
 * Connect attaches connection handlers. A successful connection adds the chat listeners, posts the
 * command list and reposts it on a timer, and a disconnect or error removes them again.
 * IsActionAllowed gates each feature by the user's roles. Settings are written back on "OnSave".
 */
using Opsive.Shared.Game;
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;
using TwitchConnect;
using TwitchLib.Client.Models;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Game;

namespace almost
{
    public class Twitcher : Singleton<Twitcher>
    {
        public TwitchSettings settings = new TwitchSettings();
        /// <summary>
        /// A text asset with one bot name per line. InitBotList turns it into botList.
        /// </summary>
        public TextAsset botNames;

        public List<TwitchFeatureSet> featureSets = new List<TwitchFeatureSet>();  

        /// <summary>
        /// Lowercased names with spaces removed. It is filled only by OnLoaded, so IsBot depends on
        /// that having run.
        /// </summary>
        private List<string> botList;
        /// <summary>
        /// Maps a feature name to its permission entry. These are the same objects held in
        /// settings.permissions, so a change made through either one is saved.
        /// </summary>
        public Dictionary<string, TwitchViewerPermissions> dic = new Dictionary<string, TwitchViewerPermissions>();  
        /// <summary>
        /// The pending repost of the command list, kept so it can be cancelled.
        /// </summary>
        private ScheduledEventBase commandEvent;

        /// <summary>
        /// Maps setID to feature set, filled once by InitFeatureSets. A duplicate setID makes Add
        /// throw.
        /// </summary>
        public Dictionary<string, TwitchFeatureSet> setDic = new Dictionary<string, TwitchFeatureSet>();  

        public bool IsConnected { get; set; }

        /// <summary>
        /// Makes OnLoaded run once even if "OnGameReady" fires again, which also keeps
        /// InitFeatureSets from adding duplicate keys.
        /// </summary>
        bool isInitialized = false;

        /// <summary>
        /// PlayerPrefs key under which OnSave writes, and OnLoaded reads, the serialized settings.
        /// </summary>
        private string key = "t212";
        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent("OnSave", OnSave);
            EventHandler.RegisterEvent("OnGameReady", OnLoaded);
        }
        /// <summary>
        /// The behavior has been disabled.
        /// </summary>
        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent("OnGameReady", OnLoaded);
            // Also cancels the scheduled repost of the command list.
            UnregisterListeners();
        }

        public void Connect()
        {
            // Set to true as soon as a connection is requested. Only the disconnect and error
            // handlers set it back to false.
            IsConnected = true;
            TwitchConnect.TwitchManager.instance.client.OnConnected += Client_OnConnected;
            TwitchConnect.TwitchManager.instance.client.OnDisconnected += Client_OnDisconnected;
            TwitchConnect.TwitchManager.instance.client.OnConnectionError += Client_OnConnectionError;
            TwitchConnect.TwitchManager.instance.Connect();
        }

        /// <summary>
        /// Raises "OnConnected" with false, then detaches the connection handlers so a later
        /// Connect does not subscribe them twice. It also removes the chat listeners and the
        /// scheduled repost.
        /// </summary>
        private void Client_OnConnectionError(object sender, TwitchLib.Client.Events.OnConnectionErrorArgs e)
        {
            IsConnected = false;
            EventHandler.ExecuteEvent("OnConnected", false);
            TwitchConnect.TwitchManager.instance.client.OnConnected -= Client_OnConnected;
            TwitchConnect.TwitchManager.instance.client.OnDisconnected -= Client_OnDisconnected;
            TwitchConnect.TwitchManager.instance.client.OnConnectionError -= Client_OnConnectionError;
            UnregisterListeners();
        }

        /// <summary>
        /// Does the same teardown as a connection error.
        /// </summary>
        private void Client_OnDisconnected(object sender, TwitchLib.Communication.Events.OnDisconnectedEventArgs e)
        {
            IsConnected = false;
            EventHandler.ExecuteEvent("OnConnected", false);
            TwitchConnect.TwitchManager.instance.client.OnConnected -= Client_OnConnected;
            TwitchConnect.TwitchManager.instance.client.OnDisconnected -= Client_OnDisconnected;
            TwitchConnect.TwitchManager.instance.client.OnConnectionError -= Client_OnConnectionError;
            UnregisterListeners();
        }

        private void Client_OnConnected(object sender, TwitchLib.Client.Events.OnConnectedArgs e)
        {
            EventHandler.ExecuteEvent("OnConnected", true);
            // Reattaches the saved permission objects to the client's features before the command
            // list is built.
            InitPermissions();
            RegisterListeners();
        }

        void RegisterListeners()
        {
            if (TwitchConnect.TwitchManager.instance.client != null)
            {
                TwitchConnect.TwitchManager.instance.client.OnUserJoined += Client_OnUserJoined;
                TwitchConnect.TwitchManager.instance.client.OnUserLeft += Client_OnUserLeft;
                TwitchConnect.TwitchManager.instance.client.OnNewSubscriber += Client_OnNewSubscriber;
                TwitchConnect.TwitchManager.instance.client.OnGiftedSubscription += Client_OnGiftedSubscription;
                TwitchConnect.TwitchManager.instance.client.OnReSubscriber += Client_OnReSubscriber;
                // A userID of -1 skips the permission checks, so the opening post lists every
                // feature's commands.
                SendCommandList(-1,"");
                ScheduleCommandEvent(true);
            }
        }

        void UnregisterListeners()
        {
            if (TwitchConnect.TwitchManager.instance.client != null)
            {
                TwitchConnect.TwitchManager.instance.client.OnUserJoined -= Client_OnUserJoined;
                TwitchConnect.TwitchManager.instance.client.OnUserLeft -= Client_OnUserLeft;
                TwitchConnect.TwitchManager.instance.client.OnNewSubscriber -= Client_OnNewSubscriber;
                TwitchConnect.TwitchManager.instance.client.OnGiftedSubscription -= Client_OnGiftedSubscription;
                TwitchConnect.TwitchManager.instance.client.OnReSubscriber -= Client_OnReSubscriber;
                ScheduleCommandEvent(false);
            }
        }

        /// <summary>
        /// Cancels any pending repost first, so only one chain is ever live. When scheduling, the
        /// callback posts the list and schedules itself again after another 1800 delay.
        /// </summary>
        private void ScheduleCommandEvent(bool isSchedule)
        {
            if (commandEvent != null)
                SchedulerBase.Cancel(commandEvent);
            if (isSchedule == true)
            {
                commandEvent = SchedulerBase.Schedule(1800, () => {
                    SendCommandList(-1, "");
                    ScheduleCommandEvent(true);
                });
            }
            else
            {
                commandEvent = null;
            }
        }

        private void Client_OnReSubscriber(object sender, TwitchLib.Client.Events.OnReSubscriberArgs e)
        {
            if (Instance.settings.spawnSubscribers)
            {
                // The user is recorded under their numeric ID with a lowercased display name
                // before the lookups, so GetDisplayName and GetUser can resolve them. int.Parse
                // throws if UserId is not numeric.
                TwitchConnect.UserDictionnary.AddToDictionnary(int.Parse(e.ReSubscriber.UserId), e.ReSubscriber.DisplayName.ToLower());
                int ID = int.Parse(e.ReSubscriber.UserId);
                ShowLog(UserDictionnary.GetDisplayName(ID), UserDictionnary.GetUser(ID), " has resubscribed!".ToUpper());
                // Resubscriptions raise "OnResub" instead of "OnNewSub".
                EventHandler.ExecuteEvent("OnResub", int.Parse(e.ReSubscriber.UserId));
            }
        }

        private void Client_OnGiftedSubscription(object sender, TwitchLib.Client.Events.OnGiftedSubscriptionArgs e)
        {
            if (Instance.settings.spawnSubscribers)
            {
                TwitchConnect.UserDictionnary.AddToDictionnary(int.Parse(e.GiftedSubscription.UserId), e.GiftedSubscription.DisplayName.ToLower());
                // Records the recipient as well as the gifter, but "OnNewSub" is raised with the
                // gifter's ID.
                TwitchConnect.UserDictionnary.AddToDictionnary(int.Parse(e.GiftedSubscription.MsgParamRecipientId), e.GiftedSubscription.MsgParamRecipientUserName);
                int ID = int.Parse(e.GiftedSubscription.UserId);
                ShowLog(UserDictionnary.GetDisplayName(ID), UserDictionnary.GetUser(ID), (" has gifted " + e.GiftedSubscription.MsgParamRecipientUserName + " a subscription!").ToUpper());
                EventHandler.ExecuteEvent("OnNewSub", int.Parse(e.GiftedSubscription.UserId));
            }
        }

        private void Client_OnNewSubscriber(object sender, TwitchLib.Client.Events.OnNewSubscriberArgs e)
        {
            if (Instance.settings.spawnSubscribers)
            {
                TwitchConnect.UserDictionnary.AddToDictionnary(int.Parse(e.Subscriber.UserId), e.Subscriber.DisplayName.ToLower());
                int ID = int.Parse(e.Subscriber.UserId);
                ShowLog(UserDictionnary.GetDisplayName(ID), UserDictionnary.GetUser(ID), " has just subscribed!".ToUpper());
                EventHandler.ExecuteEvent("OnNewSub", int.Parse(e.Subscriber.UserId));
            }
        }

        private void Client_OnUserLeft(object sender, TwitchLib.Client.Events.OnUserLeftArgs e)
        {

        }

        private void Client_OnUserJoined(object sender, TwitchLib.Client.Events.OnUserJoinedArgs e)
        {
            // Ignores names equal to Secrets.user_name, which is an exact, case-sensitive match,
            // and names on the bot list, which is matched case-insensitively.
            if (e.Username.Equals(Secrets.user_name) || Instance.IsBot(e.Username))
                return;

            if (Instance.settings.spawnViewers)
                EventHandler.ExecuteEvent("OnViewerJoined", e.Username);
        }

        /// <summary>
        /// Creates an all-true permission for the feature unless one already exists in dic or in
        /// settings.permissions. The new entry is added to both and also assigned to the feature.
        /// </summary>
        public void AddPermission(Feature feature)
        {
            if (dic.ContainsKey(feature.name) || settings.permissions.FirstOrDefault(p => p.featureID == feature.name) != null)
                return;

            TwitchViewerPermissions perm = new TwitchViewerPermissions();
            perm.featureID = feature.name;
            settings.permissions.Add(perm);
            dic.Add(feature.name, perm);
            feature.permissions = perm;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown featureID.
        /// </summary>
        public void GetPermission(string featureID, ref TwitchViewerPermissions permission)
        {
            permission = dic[featureID];
        }

        /// <summary>
        /// Returns true on the first role that is both allowed and held by the user, in the order
        /// subscriber, VIP, moderator, broadcaster. Each allowed role the user lacks is appended to
        /// the refusal text. For example, a plain viewer checked against a feature open to
        /// subscribers and VIPs only gets "Subscribers - VIPs." and false.
        /// </summary>
        public bool IsActionAllowed(string feature, int userID, bool silent = false)
        {
            ChatMessage message = UserDictionnary.GetUser(userID);
            TwitchViewerPermissions permission = null;
            dic.TryGetValue(feature, out permission);
            string failString = "";
            bool hadFail = false;
            // An unknown user, or a feature with no permission entry, skips the role checks.
            if (permission != null && message!=null)
            {
                if (permission.IsSubscriber && message.IsSubscriber)
                {
                    return true;
                }
                else
                {
                    if(permission.IsSubscriber)
                    {
                        failString += " Subscribers";
                        hadFail = true;
                    }
                }

                if (permission.IsVip && message.IsVip)
                {
                    return true;
                }
                else
                {
                    if (permission.IsVip)
                    {
                        failString += (hadFail?" -":"")+" VIPs";
                        hadFail = true;
                    }
                }

                if (permission.IsModerator && message.IsModerator)
                {
                    return true;
                }
                else
                {
                    if (permission.IsModerator)
                    {
                        failString += (hadFail ? " -" : "") + " Moderators";
                        hadFail = true;
                    }
                }

                if (permission.IsBroadcaster && message.IsBroadcaster)
                {
                    return true;
                }
                else
                {
                    if (permission.IsBroadcaster)
                    {
                        failString += (hadFail ? " -" : "") + " Streamers";
                        hadFail = true;
                    }
                }
                failString += ".";
            }

            // When viewers are allowed, the feature is open to anyone, even after the role checks
            // above have failed.
            if(permission!=null && permission.IsViewer)
            {
                return true;
            }

            // Features without a permission entry, and "Command list", are always allowed.
            if (permission == null || feature=="Command list")
                return true;

            // The refusal is only posted when silent is false and the user is known. Otherwise the
            // method returns false without a message.
            if(!silent && message != null)
                WriteToChat("Sorry, " + message.Username + ", this feature is only available to " + failString);
            return false;
        }

        public bool IsBot(string userName)
        {
            return botList.Contains(userName.ToLower());
        }

        public void OnLoaded()
        {
            if (isInitialized)
                return;

            isInitialized = true;
            string data = PlayerPrefs.GetString(key);
            if(!string.IsNullOrEmpty(data))
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(data);
                if (bytes != null && bytes.Length > 0)
                {
                    settings = ES3.Deserialize<TwitchSettings>(bytes);
                }

                dic = new Dictionary<string, TwitchViewerPermissions>();
                // Walks backward so that removing an entry does not skip the next one. Entries
                // whose feature no longer exists are dropped from the saved list.
                for (int i = settings.permissions.Count - 1; i >= 0; i--)
                {
                    var perm = settings.permissions[i];
                    var feature = TwitchManager.instance.features.FirstOrDefault(x => x.name == perm.featureID);
                    if (feature != null)
                    {
                        if (!dic.ContainsKey(feature.name))
                            dic.Add(feature.name, perm);
                        feature.permissions = perm;
                    }
                    else
                    {
                        settings.permissions.Remove(perm);
                    }
                }
            }

            // Runs whether or not saved data existed. Every feature that still lacks a permission
            // gets the all-true default.
            foreach (var feature in TwitchManager.instance.features)
            {
                AddPermission(feature);
            }

            InitFeatureSets();
            InitBotList();
        }

        void InitPermissions()
        {
            // Only reconnects existing entries to their features. dic and the list itself are left
            // as they are.
            for (int i = settings.permissions.Count - 1; i >= 0; i--)
            {
                var perm = settings.permissions[i];
                var feature = TwitchManager.instance.features.FirstOrDefault(x => x.name == perm.featureID);
                if (feature != null)
                {
                    feature.permissions = perm;
                }
            }
        }

        void InitBotList()
        {
            string[] bots;
            // Splits on any newline style and drops empty lines. Spaces are then removed and names
            // lowercased to match IsBot's lookup.
            bots = botNames.text.Split(new[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < bots.Length; i++)
            {
                bots[i]= bots[i].Replace(" ", "").ToLower();
            }
            botList = bots.ToList<string>();
        }

        public void OnSave()
        {
            // The serialized bytes are stored as a UTF-8 string. OnLoaded turns that string back
            // into bytes before deserializing.
            var bytes = ES3.Serialize(settings);
            string data = System.Text.Encoding.UTF8.GetString(bytes);
            PlayerPrefs.SetString(key, data);
        }

        void InitFeatureSets()
        {
            for (int i = 0; i < featureSets.Count; i++)
            {
                featureSets[i].Initialize();
                setDic.Add(featureSets[i].setID, featureSets[i]);
            }
        }

        TwitchFeatureSet _set;
        /// <summary>
        /// Returns null for an unknown id. Note that it writes the shared field _set on every call.
        /// </summary>
        public TwitchFeatureSet GetSet(string id)
        {
            _set = null;
            setDic.TryGetValue(id, out _set);
            return _set;
        }

        public void WriteToChat(string message)
        {
            // Posts to the first joined channel, and only when replyInChat is on.
            if (settings.replyInChat)
                TwitchConnect.TwitchManager.instance.client.SendMessage(TwitchConnect.TwitchManager.instance.client.JoinedChannels[0], message);
        }

        public void SendCommandList(int userID, string username)
        {
            string commandText = "";
            foreach (var feature in TwitchConnect.TwitchManager.instance.features)
            {
                // A userID of -1 lists every feature. Otherwise, features the user may not use are
                // filtered out without a chat refusal.
                if (userID == -1 || IsActionAllowed(feature.name, userID, true))
                {
                    if (feature.GetCommandList().Length > 0)
                    {
                        if (commandText.Length > 0)
                            commandText += " ";
                        commandText += feature.GetCommandList();
                    }
                }
            }

            if (commandText.Length > 0)
            {
                commandText = " you can interact with the game using the following commands: " + commandText;
                // An empty username becomes "Hey guys," and the result is prefixed to the text.
                // With no commands, the message is the username followed by " No active commands
                // are available right now.", which starts with a space if the username is empty.
                if(string.IsNullOrEmpty(username))
                    username = "Hey guys,";
                commandText = username + commandText;
            }
            else
            {
                commandText = username + " No active commands are available right now.";
            }

            WriteToChat(commandText);
        }

        public void ShowLog(string username, ChatMessage userData, string message)
        {
            // When notifications are off, nothing is logged. Otherwise the username is uppercased
            // and the log is raised as "LogTwitchEvent".
            if (!settings.showNotifications)
                return;

            TwitchLog log = new TwitchLog();
            log.userData = userData;
            log.username = username.ToUpper();
            log.message = message;
            log.logTime = TM.Instance.Time;
            EventHandler.ExecuteEvent("LogTwitchEvent", log);
        }

    }
}
