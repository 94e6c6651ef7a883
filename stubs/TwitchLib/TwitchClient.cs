// Stand-in for TwitchLib's TwitchClient: Twitch chat can't be reached here, so it connects to nothing, records what it is asked to send, and its events are raised only by a test's Simulate* calls, except OnDisconnected, which Disconnect raises on the next frame.
using System;
using System.Collections.Generic;
using TwitchLib.Client.Events;
using TwitchLib.Client.Models;
using TwitchLib.Communication.Events;

namespace TwitchLib.Client
{
    public class TwitchClient
    {
        readonly List<JoinedChannel> joined = new List<JoinedChannel>();

        public bool IsInitialized { get; private set; }
        public bool IsConnected { get; private set; }
        public ConnectionCredentials ConnectionCredentials { get; private set; }
        public string AutoJoinChannel { get; private set; }
        public IReadOnlyList<JoinedChannel> JoinedChannels => joined.AsReadOnly();
        public int ConnectCalls { get; private set; }
        public readonly List<(string channel, string message)> SentMessages = new List<(string, string)>();

        public event EventHandler<OnConnectedArgs> OnConnected;
        public event EventHandler<OnDisconnectedEventArgs> OnDisconnected;
        public event EventHandler<OnConnectionErrorArgs> OnConnectionError;
        public event EventHandler<OnJoinedChannelArgs> OnJoinedChannel;
        public event EventHandler<OnMessageReceivedArgs> OnMessageReceived;
        public event EventHandler<OnUserJoinedArgs> OnUserJoined;
        public event EventHandler<OnUserLeftArgs> OnUserLeft;
        public event EventHandler<OnNewSubscriberArgs> OnNewSubscriber;
        public event EventHandler<OnReSubscriberArgs> OnReSubscriber;
        public event EventHandler<OnGiftedSubscriptionArgs> OnGiftedSubscription;

        public void Initialize(ConnectionCredentials credentials, string channel = null)
        {
            ConnectionCredentials = credentials;
            AutoJoinChannel = channel;
            IsInitialized = true;
        }

        /// <summary>
        /// TwitchLib throws if Connect comes before Initialize; this stub only counts the call and
        /// leaves IsConnected false until SimulateConnected.
        /// </summary>
        public void Connect() => ConnectCalls++;

        public void Disconnect()
        {
            IsConnected = false;
            joined.Clear();
            // OnDisconnected comes once the client has left, after this call: on the next frame.
            new UnityEngine.GameObject("TwitchClient (leaving)") { hideFlags = UnityEngine.HideFlags.HideAndDontSave }.AddComponent<Leaving>().left = () => OnDisconnected?.Invoke(this, new OnDisconnectedEventArgs());
        }

        sealed class Leaving : UnityEngine.MonoBehaviour
        {
            public Action left;
            void Update() { left(); Destroy(gameObject); }
        }

        /// <summary>
        /// With no channel joined this returns null, where TwitchLib's GetJoinedChannel throws a
        /// BadStateException.
        /// </summary>
        public JoinedChannel GetJoinedChannel(string channel) => joined.Find(c => string.Equals(c.Channel, channel, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// This records every call that is not a dry run, whether or not the client is initialized
        /// or the channel joined; TwitchLib throws when the client isn't initialized and sends
        /// nothing to a channel it hasn't joined.
        /// </summary>
        public void SendMessage(string channel, string message, bool dryRun = false) { if (!dryRun) SentMessages.Add((channel, message)); }
        public void SendMessage(JoinedChannel channel, string message, bool dryRun = false) => SendMessage(channel?.Channel, message, dryRun);

        // Test hooks (no TwitchLib counterpart): the only way the client becomes connected or raises its events.
        public void SimulateConnected(string channel)
        {
            IsConnected = true;
            bool join = channel != null && GetJoinedChannel(channel) == null;
            if (join) joined.Add(new JoinedChannel(channel));
            OnConnected?.Invoke(this, new OnConnectedArgs { BotUsername = ConnectionCredentials?.TwitchUsername, AutoJoinChannel = channel });
            if (join) OnJoinedChannel?.Invoke(this, new OnJoinedChannelArgs { BotUsername = ConnectionCredentials?.TwitchUsername, Channel = channel });
        }

        public void SimulateDisconnected()
        {
            IsConnected = false;
            joined.Clear();
            OnDisconnected?.Invoke(this, new OnDisconnectedEventArgs());
        }

        public void SimulateConnectionError(string error)
        {
            IsConnected = false;
            joined.Clear();
            OnConnectionError?.Invoke(this, new OnConnectionErrorArgs { BotUsername = ConnectionCredentials?.TwitchUsername, Error = new ErrorEvent { Message = error } });
        }

        public void SimulateMessageReceived(ChatMessage message) => OnMessageReceived?.Invoke(this, new OnMessageReceivedArgs { ChatMessage = message });
        public void SimulateUserJoined(string username, string channel = null) => OnUserJoined?.Invoke(this, new OnUserJoinedArgs { Username = username, Channel = channel });
        public void SimulateUserLeft(string username, string channel = null) => OnUserLeft?.Invoke(this, new OnUserLeftArgs { Username = username, Channel = channel });
        public void SimulateNewSubscriber(Subscriber subscriber) => OnNewSubscriber?.Invoke(this, new OnNewSubscriberArgs { Subscriber = subscriber, Channel = subscriber.Channel });
        public void SimulateReSubscriber(ReSubscriber subscriber) => OnReSubscriber?.Invoke(this, new OnReSubscriberArgs { ReSubscriber = subscriber, Channel = subscriber.Channel });
        public void SimulateGiftedSubscription(GiftedSubscription gift, string channel = null) => OnGiftedSubscription?.Invoke(this, new OnGiftedSubscriptionArgs { GiftedSubscription = gift, Channel = channel });
    }
}
