// Stand-in for HUD Navigation System's element, indicator prefab and scene assets: plain components and data that keep their values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SickscoreGames.HUDNavigationSystem
{
    [Serializable]
    public class CustomTransform
    {
        public string name;
        public Transform transform;
    }

    public class HNSIndicatorPrefab : MonoBehaviour
    {
        public List<CustomTransform> CustomTransforms = new List<CustomTransform>();

        public Transform GetCustomTransform(string name)
        {
            foreach (var c in CustomTransforms) if (c != null && c.name == name) return c.transform;
            return null;
        }
    }

    public class HUDNavigationElement : MonoBehaviour
    {
        public HNSIndicatorPrefab Indicator;
        public bool hideInRadar, hideInCompassBar, hideInIndicator, hideInMinimap;
        public bool IsInIndicatorRadius { get; set; }
    }

    public class HNSSceneAsset : ScriptableObject
    {
        public string SceneName;
    }

    public class HNSSceneConfiguration : ScriptableObject
    {
        public bool useRadar = true, useCompassBar = true, useIndicators = true, useMinimap = true;
    }
}
