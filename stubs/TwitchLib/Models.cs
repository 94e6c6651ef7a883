// Stand-in for TwitchLib.Client.Models: the chat message, subscription notices, joined channel and credentials, with the fields src/ reads (settable, so a test can build them).
namespace TwitchLib.Client.Models
{
    /// <summary>
    /// All setters are public here, while TwitchLib fills these models when it parses chat.
    /// </summary>
    public class ChatMessage
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string Username { get; set; }
        public string DisplayName { get; set; }
        public string ColorHex { get; set; }
        public string Channel { get; set; }
        public string Message { get; set; }
        public int Bits { get; set; }
        public bool IsSubscriber { get; set; }
        public bool IsVip { get; set; }
        public bool IsModerator { get; set; }
        public bool IsBroadcaster { get; set; }
    }

    public class Subscriber
    {
        public string UserId { get; set; }
        public string Login { get; set; }
        public string DisplayName { get; set; }
        public string Channel { get; set; }
    }

    public class ReSubscriber : Subscriber
    {
        public int Months { get; set; }
    }

    public class GiftedSubscription
    {
        public string UserId { get; set; }
        public string Login { get; set; }
        public string DisplayName { get; set; }
        public string MsgParamRecipientId { get; set; }
        public string MsgParamRecipientUserName { get; set; }
        public string MsgParamRecipientDisplayName { get; set; }
    }

    public class JoinedChannel
    {
        public string Channel { get; }
        public JoinedChannel(string channel) { Channel = channel; }
    }

    public class ConnectionCredentials
    {
        public string TwitchUsername { get; }
        public string TwitchOAuth { get; }
        public ConnectionCredentials(string twitchUsername, string twitchOAuth) { TwitchUsername = twitchUsername; TwitchOAuth = twitchOAuth; }
    }
}
