/*
 * Twitch app window. Showing it loads the stored credentials and then opens the authentication
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class TwitchApp : App
    {
        public AppLoginScreen login;
        public TwitchAuth auth;
        public MarketNotificationV3 notification;

        public override void Show(HighOS highOS)
        {
            base.Show(highOS);

            Secrets.LoadSecrets();
            OnLoggedIn();
        }

        private void OnLoggedIn()
        {
            auth.Show(this);
        }
    }
}
