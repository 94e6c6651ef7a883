// Stand-in for TwitchConnect's TwitchManager: holds the chat client and the features, routes each received chat message to the features whose triggers it meets, and writes to chat through the client.
using System.Collections.Generic;
using System.Linq;
using TwitchLib.Client;
using TwitchLib.Client.Events;
using TwitchLib.Client.Models;
using UnityEngine;

namespace TwitchConnect
{
    public class TwitchManager : MonoBehaviour
    {
        public static TwitchManager instance;

        public List<Feature> features = new List<Feature>();
        public TwitchClient client;
        public string username;
        public string oauthToken;
        public string channelName;

        void Awake()
        {
            if (instance != null && instance != this) { Destroy(gameObject); return; }
            instance = this;
            client = new TwitchClient();
            UserDictionnary.Initialize();
            client.OnMessageReceived += OnMessageReceived;
        }

        void OnDestroy()
        {
            if (instance != this) return;
            if (client != null) client.OnMessageReceived -= OnMessageReceived;
            instance = null;
        }

        public Feature GetFeature(string featureName) =>
            features.FirstOrDefault(f => f.name == featureName) ?? features.FirstOrDefault(f => string.Equals(f.name, featureName, System.StringComparison.OrdinalIgnoreCase));

        public void SetSecrets()
        {
            username = Secrets.user_name;
            oauthToken = Secrets.client_oauth_token;
            channelName = Secrets.channel_name;
        }

        public void Connect()
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(oauthToken))
            {
                Debug.LogWarning("TwitchManager: no credentials set, not connecting");
                return;
            }
            client.Initialize(new ConnectionCredentials(username, oauthToken), string.IsNullOrEmpty(channelName) ? username : channelName);
            client.Connect();
        }

        public void WriteToChat(string message)
        {
            var channel = client.JoinedChannels.Count > 0 ? client.JoinedChannels[0].Channel : channelName;
            client.SendMessage(channel, message);
        }

        void OnMessageReceived(object sender, OnMessageReceivedArgs e)
        {
            foreach (var feature in features.ToArray()) feature?.Route(e.ChatMessage);
        }
    }
}
