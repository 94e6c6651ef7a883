using UnityEngine;

/// <summary>
/// The Twitch login the player enters in TwitchAuth, kept in PlayerPrefs (per player, not per
/// save slot). TwitchManager.SetSecrets reads the fields after a save.
/// </summary>
public static class Secrets
{
    public static string user_name = "";
    public static string client_oauth_token = "";
    public static string channel_name = "";

    public static void LoadSecrets()
    {
        user_name = PlayerPrefs.GetString("TwitchUserName", "");
        client_oauth_token = PlayerPrefs.GetString("TwitchOAuthToken", "");
        channel_name = PlayerPrefs.GetString("TwitchChannelName", "");
    }

    public static void SaveSecrets()
    {
        PlayerPrefs.SetString("TwitchUserName", user_name);
        PlayerPrefs.SetString("TwitchOAuthToken", client_oauth_token);
        PlayerPrefs.SetString("TwitchChannelName", channel_name);
        PlayerPrefs.Save();
    }
}
