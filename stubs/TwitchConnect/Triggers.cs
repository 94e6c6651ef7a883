// Stand-in for TwitchConnect's triggers: a chat command or a bits range that, when a chat message meets it, raises OnTriggerSuccesful with the viewer and message.
using System;
using TwitchLib.Client.Models;

namespace TwitchConnect
{
    public class TriggerPayload
    {
        public TwitchViewer viewer;
        public string message;
        public ChatMessage chatMessage;
    }

    [Serializable]
    public abstract class Trigger
    {
        public event OnTriggerSuccesful OnTriggerSuccesful;

        public abstract bool Matches(ChatMessage chatMessage, out string userMessage);

        public bool Evaluate(ChatMessage chatMessage)
        {
            if (chatMessage == null || !Matches(chatMessage, out var userMessage)) return false;
            int.TryParse(chatMessage.UserId, out var id);
            var viewer = new TwitchViewer(chatMessage.Username, id);
            OnTriggerSuccesful?.Invoke(this, new TriggerPayload { viewer = viewer, message = userMessage, chatMessage = chatMessage });
            return true;
        }
    }

    [Serializable]
    public class Trigger_ChatCommand : Trigger
    {
        public const string prefix = "#";
        public string command;

        public string CommandText => prefix + command;

        public override bool Matches(ChatMessage chatMessage, out string userMessage)
        {
            userMessage = null;
            string text = chatMessage.Message?.Trim();
            if (string.IsNullOrEmpty(command) || text == null || !text.StartsWith(CommandText, StringComparison.OrdinalIgnoreCase)) return false;
            if (text.Length > CommandText.Length && !char.IsWhiteSpace(text[CommandText.Length])) return false;
            userMessage = text.Substring(CommandText.Length).Trim();
            return true;
        }
    }

    [Serializable]
    public class Trigger_BitsDonation : Trigger
    {
        public int minimumBitsAmount = 1;
        public int maximumBitsAmount = int.MaxValue;

        public override bool Matches(ChatMessage chatMessage, out string userMessage)
        {
            userMessage = chatMessage.Message ?? "";
            return chatMessage.Bits > 0 && chatMessage.Bits >= minimumBitsAmount && chatMessage.Bits <= maximumBitsAmount;
        }
    }

    [Serializable]
    public class TwitchViewer
    {
        public string name;
        public int id;
        public float timestamp;

        public TwitchViewer(string name, int id)
        {
            this.name = name;
            this.id = id;
            timestamp = UnityEngine.Time.realtimeSinceStartup;
        }
    }
}
