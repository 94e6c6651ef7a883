/*
 * Binds seven UI toggles to the Twitcher singleton's settings by position. Setup copies each
 * setting into settings[0] to settings[6], and each OnToggleChangedN handler writes toggle N back.
 * The array order must match the handler numbers, and the array needs at least seven entries.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using almost;

public class TwitchSettingsPanel : MonoBehaviour
{
    public Toggle[] settings;

    public void Setup()
    {
        settings[0].isOn = Singleton<Twitcher>.Instance.settings.showOverlay;
        settings[1].isOn = Singleton<Twitcher>.Instance.settings.showNotifications;
        settings[2].isOn = Singleton<Twitcher>.Instance.settings.showSpeech;
        settings[3].isOn = Singleton<Twitcher>.Instance.settings.replyInChat;
        settings[4].isOn = Singleton<Twitcher>.Instance.settings.spawnViewers;
        settings[5].isOn = Singleton<Twitcher>.Instance.settings.spawnFollowers;
        settings[6].isOn = Singleton<Twitcher>.Instance.settings.spawnSubscribers;
    }

    public void OnToggleChanged0(bool isOn)
    {
        Singleton<Twitcher>.Instance.settings.showOverlay = isOn;
        // Overlay and notification changes are also broadcast as ToggleTwitchHud and
        // ToggleTwitchLog so that listeners can react at once; the other settings are only stored.
        Opsive.Shared.Events.EventHandler.ExecuteEvent<bool>("ToggleTwitchHud", isOn);
    }
    public void OnToggleChanged1(bool isOn)
    {
        Singleton<Twitcher>.Instance.settings.showNotifications = isOn;
        Opsive.Shared.Events.EventHandler.ExecuteEvent<bool>("ToggleTwitchLog", isOn);
    }
    public void OnToggleChanged2(bool isOn)
    {
        Singleton<Twitcher>.Instance.settings.showSpeech = isOn;
    }
    public void OnToggleChanged3(bool isOn)
    {
        Singleton<Twitcher>.Instance.settings.replyInChat = isOn;
    }
    public void OnToggleChanged4(bool isOn)
    {
        Singleton<Twitcher>.Instance.settings.spawnViewers = isOn;
    }
    public void OnToggleChanged5(bool isOn)
    {
        Singleton<Twitcher>.Instance.settings.spawnFollowers = isOn;
    }
    public void OnToggleChanged6(bool isOn)
    {
        Singleton<Twitcher>.Instance.settings.spawnSubscribers = isOn;
    }
}
