/*
 * Serializable enums for update timing, rotation reference, navigation element kind, and radar or
 * minimap rotation modes. Their explicit integer values are what gets stored, so they stay fixed
 * if members are reordered.
 */
namespace SickscoreGames.HUDNavigationSystem
{
    //Enum for _UpdateMode
    [System.Serializable] public enum _UpdateMode  {Update = 0, LateUpdate = 1}

    [System.Serializable] public enum _RotationReference  {Camera = 0, Controller = 1}

    [System.Serializable] public enum NavigationElementType{Radar = 0, CompassBar = 1, Indicator = 2, Minimap = 3}

    [System.Serializable] public enum RadarModes {RotateRadar = 0, RotatePlayer = 1}

    [System.Serializable] public enum MinimapModes {RotateMinimap = 0, RotatePlayer = 1}
}
