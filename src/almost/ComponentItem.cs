/*
 * Describes a purchasable water, light or ventilation component. It holds a list of prefab
 * variants, each keyed by a pot count and holding both a direct prefab and an addressable
 * reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AddressableAssets;


namespace almost
{
    [CreateAssetMenu(menuName = "Items/ComponentItem")]
    public class ComponentItem : ShopItem
    {
        public enum Function
        {
            Water,
            Light,
            Ventilation
        }

        public Function function;
        public bool sizeBased;
        public List<ComponentPrefab> prefabs;
    }

    [Serializable]
    public class ComponentPrefab
    {
        public int potCount;
        public GameObject prefab;
        public AssetReference asset;
    }
}
