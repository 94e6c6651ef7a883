/*
 * Saves and restores Enviro sky state through global events. On "OnSave", RecordData copies the
 * time, weather preset name, season, snow, wetness and temperature into a Data object, serializes
 * it, and stores it under the "Weather" key. On "OnGameReady", that string is read back and passed
 * to ApplyData, which deserializes it and restores it one frame later. The Load flags only gate
 * what is written back on load; every field is always recorded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Opsive.Shared.Events;
using PixelCrushers;
using DarkTonic.MasterAudio;

public class EnviroSaver : MonoBehaviour
{
    /// <summary>
    /// Record save for wetness.
    /// </summary>
    public bool LoadWetness = true;

    /// <summary>
    /// Record save for snow.
    /// </summary>
    public bool LoadSnow = true;

    /// <summary>
    /// Record save for seasons.
    /// </summary>
    public bool LoadSeasons = true;

    /// <summary>
    /// Record save for weather.
    /// </summary>
    public bool LoadWeather = true;

    /// <summary>
    /// Record save for temperature.
    /// </summary>
    public bool LoadTemperature = true;

    /// <summary>
    /// Holds the last recorded or loaded state. RecordData refills every field before serializing,
    /// and load reads whatever ApplyData left here.
    /// </summary>
    private Data m_data = new Data();

    /// <summary>
    /// Season is kept as the int value of the Seasons enum and weather as the preset name, so a
    /// reordered enum or renamed preset changes what a save restores.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        public float timeOfDay;
        public int days;
        public int years;
        public int season;
        public string weather;
        public float wetAmount;
        public float snowAmount;
        public float temp;
    }

    protected void OnEnable()
    {
        EventHandler.RegisterEvent("OnSave", OnSave);
        EventHandler.RegisterEvent("OnGameReady", OnLoaded);
    }

    protected void OnDisable()
    {
        EventHandler.UnregisterEvent("OnSave", OnSave);
        EventHandler.UnregisterEvent("OnGameReady", OnLoaded);
    }

    private void OnSave()
    {
        // OnLoaded reads back the same empty first argument and "Weather" key, so both calls must
        // keep matching.
        ASS.Save("", "Weather", RecordData());
    }

    private void OnLoaded()
    {
        string s = ASS.Load<string>("", "Weather");
        // A null result means nothing was saved under this key, so the sky is left as it is.
        if(s != null)
        {
            ApplyData(s);
        }
    }

    /// <summary>
    /// Gathers all required information that should be saved and returns it serialized.
    /// </summary>
    public string RecordData()
    {
        // Get current time
        m_data.timeOfDay = EnviroSkyMgr.instance.GetTimeOfDay();
        m_data.days = EnviroSkyMgr.instance.Time.Days;
        m_data.years = EnviroSkyMgr.instance.Time.Years;

        // Weather.
        m_data.weather = EnviroSky.instance.Weather.currentActiveWeatherPreset?.Name;

        //Seasons
        m_data.season = (int)EnviroSky.instance.Seasons.currentSeasons;

        //Wetness and Snow
        m_data.snowAmount = EnviroSky.instance.Weather.curSnowStrength;
        m_data.wetAmount = EnviroSky.instance.Weather.curWetness;

        //Temperature
        m_data.temp = EnviroSky.instance.Weather.currentTemperature;

        return SaveSystem.Serialize(m_data);
    }

    public void ApplyData(string s)
    {
        if (string.IsNullOrEmpty(s))
            return;

        // The current m_data is handed to Deserialize together with the string.
        m_data = SaveSystem.Deserialize<Data>(s, m_data);
        
        // A null result is replaced with a fresh Data object and the restore is skipped, so
        // RecordData never writes into a null reference.
        if(m_data == null)
        {
            m_data = new Data();
            return;
        }

        StartCoroutine(WaitAndLoad());
    }

    IEnumerator WaitAndLoad()
    {
        // Yielding null puts the restore on the next frame instead of running it inside the event
        // callback; StartCoroutine needs this component active.
        yield return null;
        load();
    }

    private void load()
    {
        // Time, days and years are restored whatever the flags say, and NotifyHourPassed runs only
        // after all three are set.
        EnviroSkyMgr.instance.SetTimeOfDay(m_data.timeOfDay);
        EnviroSkyMgr.instance.Time.Days = m_data.days;
        EnviroSkyMgr.instance.Time.Years = m_data.years;
        EnviroSkyMgr.instance.NotifyHourPassed();

        if (LoadWeather)
        {
            loadWeather();
        }

        if (LoadSeasons)
        {
            EnviroSkyMgr.instance.Seasons.currentSeasons = (EnviroSeasons.Seasons)m_data.season;
        }

        if (LoadSnow)
        {
            EnviroSkyMgr.instance.Weather.curSnowStrength = m_data.snowAmount;
        }

        if (LoadWetness)
        {
            EnviroSkyMgr.instance.Weather.curWetness = m_data.wetAmount;
        }

        if (LoadTemperature)
        {
            EnviroSkyMgr.instance.Weather.currentTemperature = m_data.temp;
        }
    }

    private void loadWeather()
    {
        // When the Quality setting is 0, the saved weather is not applied; automatic weather
        // updates are switched off instead.
        if(Singleton<almost.GameSettingManager>.Instance.Quality > 0)
        {
            // The preset is matched by name. If no name matches, nothing changes and nothing is
            // logged.
            EnviroWeatherPreset preset = EnviroSkyMgr.instance.Weather.weatherPresets.FirstOrDefault(x => x.Name == m_data.weather);
            if (preset != null)
            {
                // ChangeWeatherInstant takes a list position, so the matched preset is turned back
                // into its index.
                int index = EnviroSkyMgr.instance.Weather.weatherPresets.IndexOf(preset);
                if (index > -1)
                {
                    EnviroSkyMgr.instance.ChangeWeatherInstant(index);
                }
                else
                {
                    Debug.LogError(string.Format("Weather {0} from saved is not in enviro presets' list", m_data.weather));
                }
            }
        }
        else
        {
            EnviroSkyMgr.instance.Weather.updateWeather = false;
        }
    }
}
