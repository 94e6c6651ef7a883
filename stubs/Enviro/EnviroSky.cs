// Stand-in for Enviro's sky and its manager: a clock (standing still unless ProgressTime is Simulated), day/night from the hour, weather presets and zones; setting them raises the manager's events. Nothing is rendered.
using System.Linq;
using UnityEngine;

public class EnviroSky : MonoBehaviour
{
    static EnviroSky current;
    // The sky of the scene; with none made yet, the manager's (which makes one on its object).
    public static EnviroSky instance => current != null ? current : EnviroSkyMgr.instance != null ? EnviroSkyMgr.instance.Sky : null;
    public EnviroTime GameTime = new EnviroTime();
    public EnviroWeather Weather = new EnviroWeather();
    public EnviroSeasons Seasons = new EnviroSeasons();
    public EnviroAudio Audio = new EnviroAudio();
    public float nightStartHour = 18f, nightEndHour = 6f;
    public bool isNight;
    [SerializeField] float internalHour = 12f;

    protected virtual void Awake()
    {
        if (current == null) current = this;
        Seasons.changed = s => EnviroSkyMgr.instance?.RaiseSeasonChanged(s);
        SetTime(internalHour, false);
    }

    protected virtual void OnDestroy() { if (current == this) current = null; }

    void Update()
    {
        if (GameTime.ProgressTime != EnviroTime.ProgressType.Simulated || GameTime.DayLengthInMinutes <= 0f) return;
        float hour = internalHour + Time.deltaTime * 24f / (GameTime.DayLengthInMinutes * 60f);
        int oldHour = GameTime.Hours;
        while (hour >= 24f) { hour -= 24f; NextDay(); }
        SetTime(hour, true);
        if (GameTime.Hours != oldHour) EnviroSkyMgr.instance?.NotifyHourPassed();
    }

    void NextDay()
    {
        GameTime.Days++;
        if (GameTime.DaysInYear > 0 && GameTime.Days >= GameTime.DaysInYear) { GameTime.Days = 0; GameTime.Years++; }
        EnviroSkyMgr.instance?.RaiseDayPassed();
    }

    public float GetTimeOfDay() => internalHour;

    public void SetTime(float hour, bool raiseEvents = true)
    {
        hour %= 24f;
        if (hour < 0f) hour += 24f;
        internalHour = hour;
        GameTime.Hours = (int)hour;
        GameTime.Minutes = (int)((hour - GameTime.Hours) * 60f);
        GameTime.Seconds = (int)(((hour - GameTime.Hours) * 60f - GameTime.Minutes) * 60f);
        bool night = nightStartHour > nightEndHour ? hour >= nightStartHour || hour < nightEndHour : hour >= nightStartHour && hour < nightEndHour;
        if (night == isNight) return;
        isNight = night;
        if (raiseEvents) EnviroSkyMgr.instance?.RaiseDayNight(night);
    }

    /// <summary>
    /// The preset takes effect at once in this stub. Enviro blends from the old weather to the new
    /// over a transition.
    /// </summary>
    public void ChangeWeather(EnviroWeatherPreset preset)
    {
        if (preset == null) return;
        Weather.currentActiveWeatherPreset = preset;
        var prefab = Weather.WeatherPrefabs.FirstOrDefault(p => p != null && p.weatherPreset == preset);
        if (prefab == null)
        {
            prefab = new GameObject(preset.Name).AddComponent<EnviroWeatherPrefab>();
            prefab.weatherPreset = preset;
            prefab.transform.SetParent(transform, false);
            Weather.WeatherPrefabs.Add(prefab);
        }
        Weather.currentActiveWeatherPrefab = prefab;
        if (Weather.currentActiveZone != null) Weather.currentActiveZone.currentActiveZoneWeatherPreset = preset;
        EnviroSkyMgr.instance?.RaiseWeatherChanged(preset);
    }
}

public class EnviroSkyMgr : MonoBehaviour
{
    public static EnviroSkyMgr instance;
    public delegate void isDay();
    public delegate void isNightE();
    public delegate void HourPassed();
    public delegate void DayPassed();
    public delegate void WeatherChanged(EnviroWeatherPreset weatherType);
    public delegate void ZoneChanged(EnviroZone zone);
    public delegate void SeasonChanged(EnviroSeasons.Seasons season);
    public event isDay OnDayTime;
    public event isNightE OnNightTime;
    public event HourPassed OnHourPassed;
    public event DayPassed OnDayPassed;
    public event WeatherChanged OnWeatherChanged;
    public event ZoneChanged OnZoneChanged;
    public event SeasonChanged OnSeasonChanged;

    EnviroSky sky;
    internal EnviroSky Sky => sky != null ? sky : sky = FindSky();
    EnviroSky FindSky() { var s = GetComponent<EnviroSky>(); if (s == null) s = FindObjectOfType<EnviroSky>(); return s != null ? s : gameObject.AddComponent<EnviroSky>(); }

    protected virtual void Awake() { if (instance == null) instance = this;  }
    protected virtual void OnDestroy() { if (instance == this) instance = null; }

    public EnviroTime Time => Sky.GameTime;
    public EnviroWeather Weather => Sky.Weather;
    public EnviroSeasons Seasons => Sky.Seasons;
    public EnviroAudio Audio => Sky.Audio;

    public bool IsNight() => Sky.isNight;
    public float GetTimeOfDay() => Sky.GetTimeOfDay();
    public void SetTimeOfDay(float hours) => Sky.SetTime(hours, true);

    public void ChangeWeather(string weatherName)
    {
        var preset = Weather.weatherPresets.FirstOrDefault(p => p != null && p.Name == weatherName);
        if (preset != null) Sky.ChangeWeather(preset);
    }

    public void ChangeWeather(int index) { if (index >= 0 && index < Weather.weatherPresets.Count) Sky.ChangeWeather(Weather.weatherPresets[index]); }
    /// <summary>
    /// Identical to ChangeWeather(int) in this stub, because no weather change is blended.
    /// </summary>
    public void ChangeWeatherInstant(int index) => ChangeWeather(index);
    public void ChangeWeatherInstant(EnviroWeatherPreset preset) => Sky.ChangeWeather(preset);

    public void SetCurrentActiveZone(EnviroZone zone) => Weather.currentActiveZone = zone;
    public void NotifyZoneChanged(EnviroZone zone) => OnZoneChanged?.Invoke(zone);
    public void NotifyHourPassed() => OnHourPassed?.Invoke();

    internal void RaiseDayNight(bool night) { if (night) OnNightTime?.Invoke(); else OnDayTime?.Invoke(); }
    internal void RaiseDayPassed() => OnDayPassed?.Invoke();
    internal void RaiseWeatherChanged(EnviroWeatherPreset preset) => OnWeatherChanged?.Invoke(preset);
    internal void RaiseSeasonChanged(EnviroSeasons.Seasons season) => OnSeasonChanged?.Invoke(season);
}
