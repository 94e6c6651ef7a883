/*
 * Manages the Twitch connection panel: the username, the pasted OAuth token, and the connect and
 * disconnect button. UpdateUI reads the live client state and the stored token to decide which
 * panels, labels and button state to show. Connect saves the credentials and starts a connection,
 * or disconnects a live client. The global OnConnected event then posts a notification and
 * refreshes the UI.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace almost
{
    public class TwitchAuth : MonoBehaviour
    {
        public GameObject description;
        public InputField username;
        public GameObject oauthPanel;
        public Text oauthStatus;
        public GameObject oauthDescription;
        public Button connectButton;
        public Text connectButtonText, connectionStatus;

        public TwitchSettingsPanel settings;
        public TwitchPermissionList permissions;

        /// <summary>
        /// Recomputed from the live client on each UpdateUI, not tracked through events.
        /// </summary>
        private bool isConnected;
        /// <summary>
        /// Set by Show; OnConnected and SavePermissions need it for notifications.
        /// </summary>
        TwitchApp app;

        protected virtual void OnEnable()
        {
            // Registered globally, not on this object, so any sender of OnConnected reaches the
            // panel while it is enabled.
            EventHandler.RegisterEvent<bool>("OnConnected", OnConnected);
        }

        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>("OnConnected", OnConnected);
        }

        void OnConnected(bool isConnected)
        {
            if (isConnected)
                app.notification.Show("CONNECTED TO TWITCH CHAT!");
            else
                app.notification.Show("DISCONNECTED FROM TWITCH CHAT!");
            // The UI is refreshed because the button was left non-interactable by Connect.
            UpdateUI();
        }

        public void Show(TwitchApp app)
        {
            this.app = app;
            gameObject.SetActive(true);
            // Reloading here picks up credentials saved since the app was opened.
            Secrets.LoadSecrets();
            username.text = Secrets.user_name;
            // The permission list binds only on its first Setup, so repeated Show calls keep its
            // rows.
            settings.Setup();
            permissions.Setup();
            UpdateUI();
        }

        public void UpdateUI()
        {
            // A client that is missing counts as disconnected.
            isConnected = TwitchConnect.TwitchManager.instance.client != null && TwitchConnect.TwitchManager.instance.client.IsConnected;
            // Setup help and the token panel show only while disconnected; settings and
            // permissions show only while connected.
            description.gameObject.SetActive(!isConnected);
            oauthPanel.SetActive(!isConnected);

            settings.gameObject.SetActive(isConnected);
            permissions.gameObject.SetActive(isConnected);

            if (isConnected)
            {
                connectionStatus.text = "CONNECTED";
                connectionStatus.color = Color.green;
            }
            else
            {
                connectionStatus.text = "DISCONNECTED";
                connectionStatus.color = Color.red;
            }

            // A token counts as saved only if it contains "oauth:"; any other clipboard text
            // leaves the panel in the missing-token state.
            if (!string.IsNullOrEmpty(Secrets.client_oauth_token) && Secrets.client_oauth_token.Contains("oauth:"))
            {
                oauthStatus.text = "TOKEN SAVED";
                oauthStatus.color = Color.green;
                oauthDescription.SetActive(false);
                // Even with a token, connecting also needs a username, so the button stays
                // disabled until one is typed.
                if (!string.IsNullOrEmpty(username.text))
                {
                    connectButton.interactable = true;
                    connectButtonText.text = isConnected? "DISCONNECT" : "CONNECT";
                }
                else
                {
                    connectButton.interactable = false;
                    connectButtonText.text = "TWITCH USERNAME MISSING";
                }
            }
            else
            {
                oauthDescription.SetActive(true);
                oauthStatus.text = "TOKEN MISSING";
                oauthStatus.color = Color.red;
                connectButton.interactable = false;
                connectButtonText.text = "OAUTH TOKEN MISSING";
            }
        }

        public void GetOauth()
        {
            // Opens a web page in the system browser where the user can get a token.
            Application.OpenURL("https://twitchapps.com/tmi/");
        }

        public void CopyOauth()
        {
            // The token is taken from the system clipboard as-is and is not saved until Connect.
            Secrets.client_oauth_token = GUIUtility.systemCopyBuffer;
            UpdateUI();
        }

        public void Connect()
        {
            // With no live connection, a press connects; otherwise it disconnects.
            if (TwitchConnect.TwitchManager.instance.client == null || !TwitchConnect.TwitchManager.instance.client.IsConnected)
            {
                // The username is stored lowercased as both user and channel name, so the bot
                // joins the user's own channel.
                Secrets.user_name = username.text.ToLower();
                Secrets.channel_name = username.text.ToLower();
                // Credentials are saved and pushed to the manager before Connect so the new
                // connection uses them.
                Secrets.SaveSecrets();
                TwitchConnect.TwitchManager.instance.SetSecrets();
                Twitcher.Instance.Connect();
                connectionStatus.text = "CONNECTING";
                connectionStatus.color = Color.white;
                // The button stays disabled until OnConnected triggers UpdateUI.
                connectButton.interactable = false;
            }
            else
            {
                // This null check can only fail if the client is cleared between the two checks.
                if(TwitchConnect.TwitchManager.instance.client != null)
                {
                    TwitchConnect.TwitchManager.instance.client.Disconnect();
                    connectionStatus.text = "DISCONNECTING";
                    connectionStatus.color = Color.white;
                    connectButton.interactable = false;
                }
            }
        }

        public void SavePermissions()
        {
            // Tells the user first, then asks Twitcher to persist the toggled permissions.
            app.notification.Show("FEATURE PERMISSIONS SAVED!");
            Twitcher.Instance.OnSave();
        }
    }
}
