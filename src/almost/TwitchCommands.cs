/*
 * Chat command handlers. Each public method takes the sender's user ID and the text after the
 * command, and either raises a game event or writes a reply to chat. Assignment and rename
 * commands split the text with SplitString (first space) or SplitStringName (first '>'), resolve
 * viewer handles through UserDictionnary.GetID, where -1 means unknown, and apply the change
 * through NPCDB. Spawn and effect commands validate numbers only as far as each handler shows; the
 * spawning side in ItemSpawner clamps counts again. ShowMessage raises "TwitchBark" with the
 * sender's ID, which TwitchBarkListener matches against each NPC's twitchID.
 */
using System;
using System.Globalization;
using PathologicalGames;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
	public class TwitchCommands : MonoBehaviour
    {
        /// <summary>
        /// Asign userID to of a customer
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userMessage"></param>
        public void AssignUser(int userID, string userMessage)
        {
            // Example: "@viewer Tall Guy" splits into "@viewer" and "Tall Guy", since only the
            // first space separates the parts.
            string[] sArray = SplitString(userMessage);
            if (sArray.Length > 1)
            {
                // Strips '@' and any spaces so the bare handle is looked up.
                var user = sArray[0].Replace("@", "").Replace(" ", "");
                var id = TwitchConnect.UserDictionnary.GetID(user);
                if (id != -1)
                {
                    // The customer name goes to NPCDB unchanged, so any spaces it contains are
                    // kept.
                    if (!Singleton<NPCDB>.Instance.AssignTwitchID(sArray[1], id))
                    {
                        TwitchConnect.TwitchManager.instance.WriteToChat("Couldn't find a customer named " + sArray[1] + " :(");
                    }
                    else
                    {
                        TwitchConnect.TwitchManager.instance.WriteToChat("From now " + sArray[0] + " will be known as " + sArray[1] + " ;)");
                    }
                }
                else
                {
                    TwitchConnect.TwitchManager.instance.WriteToChat("WTF? @" + user + " does not exist!");
                }
            }
            else
            {
                // Fewer than two parts means no customer name was given, and the sender is shown
                // the expected format.
                TwitchConnect.TwitchManager.instance.WriteToChat(TwitchConnect.UserDictionnary.GetUserName(userID) + ", the command requires: @Username Customer Name");
            }
        }


        /// <summary>
        /// Assign random NPC name to user
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userMessage"></param>
        public void AssignRandom(int userID, string userMessage)
        {
            string[] sArray = SplitString(userMessage);
            if (sArray.Length > 0)
            {
                // Only the first word is used; anything after the handle is ignored.
                var user = sArray[0].Replace("@", "").Replace(" ", "");
                var id = TwitchConnect.UserDictionnary.GetID(user);
                if (id != -1)
                {
                    var name = Singleton<NPCDB>.Instance.AssignRandomTwitchID(id);
                    TwitchConnect.TwitchManager.instance.WriteToChat("From now @" + user + " will be known as " + name + " ;)");
                }
                else
                    TwitchConnect.TwitchManager.instance.WriteToChat("WTF? @" + user + " does not exist!");
            }
            else
            {
                TwitchConnect.TwitchManager.instance.WriteToChat(TwitchConnect.UserDictionnary.GetUserName(userID) + ", the command requires: @Username");
            }
        }

        public void RenameMyself(int userID, string userMessage)
        {
            // The whole message, spaces included, becomes the new name. A false result is reported
            // as the sender having no customer yet.
            if (!Singleton<NPCDB>.Instance.RenameSelf(userMessage, userID))
            {
                TwitchConnect.TwitchManager.instance.WriteToChat(TwitchConnect.UserDictionnary.GetUserName(userID) + ", you have not been assigned a customer yet :(");
            }
            else
            {
                TwitchConnect.TwitchManager.instance.WriteToChat(TwitchConnect.UserDictionnary.GetUserName(userID) + " changed their name to " + userMessage + " ;)");
            }
        }

        public void RenameUser(int userID, string userMessage)
        {
            // Example: "Old Name>New Name" gives "Old Name" and "New Name". Only the first '>'
            // splits, so the new name may contain further '>' characters.
            string[] sArray = SplitStringName(userMessage);
            
            if (sArray.Length > 1)
            {
                if (!Singleton<NPCDB>.Instance.RenameOthers(sArray[0], sArray[1]))
                {
                    TwitchConnect.TwitchManager.instance.WriteToChat("Couldn't find a customer named " + sArray[0] + " :(");
                }
                else
                {
                    TwitchConnect.TwitchManager.instance.WriteToChat(sArray[0] + "  has been renamed to "+ sArray[1] + " ;)");
                }
            }
            else
            {
                TwitchConnect.TwitchManager.instance.WriteToChat(TwitchConnect.UserDictionnary.GetUserName(userID) + ", the command requires: Current Customer Name>New Customer Name");
            }
        }

        public void ClearRename(int userID, string userMessage)
        {
            // The message is first tried as a viewer handle; if that fails, it is treated as a
            // customer name whose rename is cleared.
            var id = TwitchConnect.UserDictionnary.GetID(userMessage);
            if (id != -1)
            {
                Singleton<NPCDB>.Instance.RemoveUser(id);
            }
            else
            {
                Singleton<NPCDB>.Instance.ClearRename(userMessage);
            }
        }

        public void DoWhatNow(int userID, string userMessage)
        {
            Singleton<Twitcher>.Instance.SendCommandList(userID, TwitchConnect.UserDictionnary.GetUserName(userID));
        }

        public void GetHigh(int userID, string userMessage)
        {
            var go = Singleton<Main>.Instance.Player;
            // A smoke effect appears 1.5 units above the player's position.
            var smokeTF  = Singleton<ParticleManager>.Instance.Spawn("exhaleSmoke", go.transform.position+Vector3.up*1.5f, 10);


            // 85% of calls play the exhale sound and 15% play a cough instead.
            if (UnityEngine.Random.Range(0f, 1f) < 0.85f)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("exhaleSmoke",go.transform);
            }
            else
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("cough",go.transform);
            }
            // The event is raised on the player object with a null item.
            EventHandler.ExecuteEvent<BI, float>(Singleton<Main>.Instance.Player, "GetHigh", null, 25f);
        }

        public void Jump(int userID, string userMessage)
        {
            // Chains through the player's locomotion component to its Jump ability with no null
            // checks along the way.
            Singleton<Main>.Instance.Player.GetComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>().GetAbility<Opsive.UltimateCharacterController.Character.Abilities.Jump>().StartAbility();
        }

        public void ShowMessage(int userID, string userMessage)
        {
            if(Singleton<Twitcher>.Instance.settings.showSpeech)
                EventHandler.ExecuteEvent<int, string>("TwitchBark", userID, userMessage);
        }

        public void Blunts(int userID, string userMessage)
        {
            // The whole message must be a plain integer; ItemSpawner then clamps it to 1 to 50.
            EventHandler.ExecuteEvent<int>("SpawnBlunts",int.Parse(userMessage));
        }

        public void MakeItRain(int userID, string userMessage)
        {
            string[] sArray = SplitString(userMessage);
            // Example: "12 Rolling Papers" gives amount 12 and item name "Rolling Papers", which
            // must match an ItemName exactly. A non-number or a missing name raises "ShowError"
            // instead of replying in chat.
            if (sArray != null && sArray.Length>1 && int.TryParse(sArray[0], out var amount))
            {
                EventHandler.ExecuteEvent<int,string>("SpawnItems",amount,sArray[1]);
            }
            else
                EventHandler.ExecuteEvent("ShowError", TwitchConnect.UserDictionnary.GetUserName(userID) + " tried to make it rain "+userMessage);

        }

        public void Dildos(int userID, string userMessage)
        {
            // Only a positive integer is passed on; ItemSpawner caps it at 25.
            if (int.TryParse(userMessage, out var amount) && amount>0)
            {
                EventHandler.ExecuteEvent("SpawnDildos",amount);
            }
            else
                TwitchConnect.TwitchManager.instance.WriteToChat( TwitchConnect.UserDictionnary.GetUserName(userID)+", how many dildos though?");
        }
        public void Bounce(int userID, string userMessage)
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent("BounceBalls");
        }

        public void Weather(int userID, string userMessage)
        {
            if (!String.IsNullOrEmpty(userMessage))
            {
                // The text is lowercased, title-cased word by word with the current culture, and
                // stripped of spaces. Example: "partly cloudy" becomes "PartlyCloudy" before it is
                // passed to ChangeWeather.
                EnviroSkyMgr.instance.ChangeWeather(CapitalizeFirst(userMessage).Replace(" ",""));
            }
            else
                TwitchConnect.TwitchManager.instance.WriteToChat(TwitchConnect.UserDictionnary.GetUserName(userID)+", the weather can only be Clear/Cloudy/Rainny/Foggy!");
        }

        public void PopOff(int userID, string userMessage)
        {
            Debug.LogError("trying to popoff");
            Opsive.Shared.Events.EventHandler.ExecuteEvent("PopOff");
        }

        public void PullUp(int userID, string userMessage)
        {
            // Unlike most commands, this passes the sender's ID along with the event.
            Opsive.Shared.Events.EventHandler.ExecuteEvent<int>("OnPullUp",userID);
        }
        #region Functions
        private string[] SplitString(string myString)
        {
            // A count of 2 keeps everything after the first space together as the second element.
            string[] sArray = myString.Split(new char[] { ' ' }, 2);            
            return sArray;
        }

        private string[] SplitStringName(string myString)
        {
            // Splits at the first '>' only.
            string[] sArray = myString.Split(new char[] { '>' }, 2);

            return sArray;
        }
        
        private string CapitalizeFirst(string input)
        {
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input.ToLower());
        }
        #endregion
    }
}
