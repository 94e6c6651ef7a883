/*
 * Sets the EnviroSky weather and ambient sound volumes from the player's state: game ready, menu
 * open, underwater, and inside a shop. Each event handler stores its flag and calls
 * UpdateWeatherSFX, which recomputes both volumes from all the flags together. No volume changes
 * until the game-ready event has arrived.
 */
namespace almost {
using Opsive.Shared.Events;
using UnityEngine;

public class WeatherSFXEvents : MonoBehaviour
{

    private bool gameReady = false;
    bool isInShop;
    bool menuOpen , underWater;
    void Start()
    {
        // Shop and underwater events are registered against the player object, while the menu
        // event is global. OnDestroy must unregister each one with the same arguments.
        EventHandler.RegisterEvent<Shop>(Singleton<Main>.Instance.Player, "OnShopChanged", OnShopChanged);
        EventHandler.RegisterEvent<bool>("OnMenuOpen", OnMenuOpen);
        EventHandler.RegisterEvent<bool>(Singleton<Main>.Instance.Player, "OnUnderwater", OnUnderWater);
        EventHandler.RegisterEvent("OnGameReady", OnGameReady);

        // gameReady is still false at this point, so this call always returns without changing
        // anything.
        UpdateWeatherSFX();
    }

    void OnGameReady()
	{
        gameReady = true;
        UpdateWeatherSFX();
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent<Shop>(Singleton<Main>.Instance.Player, "OnShopChanged", OnShopChanged);
        EventHandler.UnregisterEvent<bool>("OnMenuOpen", OnMenuOpen);
        EventHandler.UnregisterEvent<bool>(Singleton<Main>.Instance.Player, "OnUnderwater", OnUnderWater);
        EventHandler.UnregisterEvent("OnMenuClosed", UpdateWeatherSFX);
        EventHandler.UnregisterEvent("OnGameReady", OnGameReady);
    }

    private void OnMenuOpen(bool isOpen)
	{
        menuOpen = isOpen;
        UpdateWeatherSFX();
    }

    private void OnShopChanged(Shop shop)
    {
        // Only a non-null shop whose notAshop is false counts as a shop. A null shop clears the
        // flag.
        if (shop != null && shop.notAshop == false)
        {
            isInShop = true;
        }
		else
		{
            isInShop = false;
		}
		UpdateWeatherSFX();
    }

    void OnUnderWater(bool isUnerwater)
	{
        underWater = isUnerwater;
        UpdateWeatherSFX();
    }

    public float WeatherVolume
    {
        // Both properties read and write EnviroSky.instance.Audio directly and hold no value of
        // their own.
        set { EnviroSky.instance.Audio.weatherSFXVolume = value; }
        get { return EnviroSky.instance.Audio.weatherSFXVolume; }
    }

    public float AmbientVolume
    {
        set { EnviroSky.instance.Audio.ambientSFXVolume = value; }
        get { return EnviroSky.instance.Audio.ambientSFXVolume; }
    }

    public void UpdateWeatherSFX()
	{
        if (!gameReady)
            return;

        // Precedence: an open menu or being underwater mutes both volumes. Otherwise a shop sets
        // weather to 0.2 and ambient to 0, and outdoors gives 0.7 and 0.04. Example: underwater
        // while inside a shop gives 0 and 0.
        if (menuOpen)
        {
            WeatherVolume = 0;
            AmbientVolume = 0;
            return;
        }
        if (underWater)
        {
            WeatherVolume = 0;
            AmbientVolume = 0;
            return;
        }

        if (isInShop)
        {
            WeatherVolume = 0.2f;
            AmbientVolume = 0;
        }
		else
		{
            WeatherVolume = 0.7f;
            AmbientVolume = 0.04f;
        }
    }

}
}
