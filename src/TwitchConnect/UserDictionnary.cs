using System.Collections.Generic;
using TwitchLib.Client.Events;
using TwitchLib.Client.Models;

namespace TwitchConnect
{
    /// <summary>
    /// Static lookup between Twitch user ids, login names and each user's latest chat message. It
    /// is filled from chat once Initialize is called.
    /// </summary>
    public static class UserDictionnary
    {
        private static Dictionary<int, string> dictionnary = new Dictionary<int, string>();
        private static Dictionary<string, int> idDic = new Dictionary<string, int>();
        private static Dictionary<int, ChatMessage> users = new Dictionary<int, ChatMessage>();

        /// <summary>
        /// Shared out-targets for TryGetValue, and every lookup overwrites them.
        /// </summary>
        private static string result;
        private static ChatMessage resultChat;
        private static int id;

        /**
        * Returns the name of the user with _id.
        */
        public static string GetUserName(int _id)
        {
            if (dictionnary.TryGetValue(_id, out result))
            {
                return result;
            }

            return "";
        }

        /**
        * Returns the display name of the user with _id if available, otherwise the nickname.
        */
        public static string GetDisplayName(int _id)
        {
            if (users.TryGetValue(_id, out resultChat))
            {
                return resultChat.DisplayName;
            }

            // Falls back to the login name, or to empty when the id was never seen.
            return GetUserName(_id);
        }

        /**
        * Returns the id of the user with username _user.
        */
        public static int GetID(string _user)
        {
            // The query is lower-cased, so only names stored in lower case are found. Returns -1
            // when the name is unknown.
            if (idDic.TryGetValue(_user.ToLower(), out id))
            {
                return id;
            }

            return -1;
        }

        /**
        * Returns the ChatMessage of the user with _id. Hence be able to determine user specs.
        */
        public static ChatMessage GetUser(int _id)
        {
            if (users.TryGetValue(_id, out resultChat))
            {
                return resultChat;
            }

            // Null when this id has sent no message since the last Clear.
            return null;
        }

        /**
        * Adds/Modifies the given user to a dictionnary containing ChatMessages.
        * Do not use unless you're writing a way to populate the dictionary yourself
        */
        public static void AddToUsers(int userID, ChatMessage user)
        {
            if (!users.ContainsKey(userID))
            {
                users.Add(userID, user);
                return;
            }

            // Overwrites the stored message, so only the latest one per user is kept.
            users[userID] = user;
        }

        /**
        * Adds + Updates the userID and userName of a twitch user who sent a messsage.
        * Do not use unless you're writing a way to populate the dictionary yourself
        */
        public static void AddToDictionnary(object sender, OnMessageReceivedArgs e)
        {
            // int.Parse throws if UserId is not a decimal number that fits in an int.
            id = int.Parse(e.ChatMessage.UserId);
            AddToDictionnary(id, e.ChatMessage.Username);
            AddToUsers(id, e.ChatMessage);
        }

        /**
        * Adds + Updates a userID and userName twitch user.
        * Do not use unless you're writing a way to populate the dictionary yourself
        */
        public static void AddToDictionnary(int userID, string userName)
        {
            // Empty names are ignored, so they never map to an id.
            if (string.IsNullOrEmpty(userName))
                return;

            if (!dictionnary.ContainsKey(userID))
            {
                dictionnary.Add(userID, userName);
            }
            else
            {
                dictionnary[userID] = userName;
            }

            // Old names are never removed, so after a rename both names map to this id.
            if (!idDic.ContainsKey(userName))
            {
                idDic.Add(userName, userID);
                return;
            }

            idDic[userName] = userID;
        }

        public static void Initialize()
        {
            // Requires TwitchManager.instance and its client to exist. Each call adds another
            // handler.
            TwitchManager.instance.client.OnMessageReceived += AddToDictionnary;
        }

        public static void Clear()
        {
            dictionnary?.Clear();
            users?.Clear();
            idDic?.Clear();
        }
    }
}
