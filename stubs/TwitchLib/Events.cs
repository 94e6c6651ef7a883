// Stand-in for TwitchLib.Client.Events and TwitchLib.Communication.Events: the event-argument types of the chat client.
using System;
using TwitchLib.Client.Models;

namespace TwitchLib.Client.Events
{
    public class OnConnectedArgs : EventArgs { public string BotUsername { get; set; } public string AutoJoinChannel { get; set; } }
    public class OnConnectionErrorArgs : EventArgs { public string BotUsername { get; set; } public ErrorEvent Error { get; set; } }
    public class ErrorEvent { public string Message { get; set; } }
    public class OnJoinedChannelArgs : EventArgs { public string BotUsername { get; set; } public string Channel { get; set; } }
    public class OnMessageReceivedArgs : EventArgs { public ChatMessage ChatMessage { get; set; } }
    public class OnUserJoinedArgs : EventArgs { public string Username { get; set; } public string Channel { get; set; } }
    public class OnUserLeftArgs : EventArgs { public string Username { get; set; } public string Channel { get; set; } }
    public class OnNewSubscriberArgs : EventArgs { public Subscriber Subscriber { get; set; } public string Channel { get; set; } }
    public class OnReSubscriberArgs : EventArgs { public ReSubscriber ReSubscriber { get; set; } public string Channel { get; set; } }
    public class OnGiftedSubscriptionArgs : EventArgs { public GiftedSubscription GiftedSubscription { get; set; } public string Channel { get; set; } }
}

namespace TwitchLib.Communication.Events
{
    public class OnDisconnectedEventArgs : EventArgs { }
}
