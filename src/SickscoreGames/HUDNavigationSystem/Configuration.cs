/*
 * Serializable per-scene entry that pairs a scene asset with a disabled flag and that scene's
 * configuration.
 */
using UnityEngine;
using System;

namespace SickscoreGames.HUDNavigationSystem
{
    [Serializable]
    public struct Configuration
    {
        public HNSSceneAsset _Scene;

        public bool _DisabledInScene;

        public HNSSceneConfiguration _Config;
    }
}
