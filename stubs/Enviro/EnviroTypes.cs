// Stand-in for Enviro's data types: game time, weather presets and prefabs, seasons, audio volumes and weather zones.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnviroTime
{
    public enum ProgressType { None, Simulated, SystemTime }
    public ProgressType ProgressTime = ProgressType.None;
    public float DayLengthInMinutes = 24f;
    public int Seconds, Minutes, Hours, Days, Years;
    public int DaysInYear = 365;
}

public class EnviroWeatherPreset : ScriptableObject
{
    public string Name;
    public float temperatureLevel;
    public float wetnessLevel;
    public float snowLevel;
}

public class EnviroWeatherPrefab : MonoBehaviour
{
    public EnviroWeatherPreset weatherPreset;
}

[Serializable]
public class EnviroWeather
{
    public List<EnviroWeatherPreset> weatherPresets = new List<EnviroWeatherPreset>();
    public List<EnviroWeatherPrefab> WeatherPrefabs = new List<EnviroWeatherPrefab>();
    public EnviroWeatherPreset currentActiveWeatherPreset;
    public EnviroWeatherPrefab currentActiveWeatherPrefab;
    public EnviroZone currentActiveZone;
    public bool updateWeather = true;
    public float curWetness, curSnowStrength, currentTemperature;
}

[Serializable]
public class EnviroSeasons
{
    public enum Seasons { Spring, Summer, Autumn, Winter }
    public bool calcSeasons;
    [SerializeField] Seasons current;
    internal Action<Seasons> changed;
    public Seasons currentSeasons { get => current; set { if (current == value) return; current = value; changed?.Invoke(value); } }
}

[Serializable]
public class EnviroAudio
{
    public float weatherSFXVolume = 1f;
    public float ambientSFXVolume = 1f;
}

public class EnviroZone : MonoBehaviour
{
    public string zoneName;
    public List<EnviroWeatherPreset> zoneWeatherPresets = new List<EnviroWeatherPreset>();
    public EnviroWeatherPreset currentActiveZoneWeatherPreset;
}
