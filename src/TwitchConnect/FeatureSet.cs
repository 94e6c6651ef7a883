/*
 * Editor-creatable Unity asset that stores a serialized list of Feature entries, starting as an
 * empty list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TwitchConnect
{
    [CreateAssetMenu(menuName = "TwitchConnect/Feature set")]
    public class FeatureSet : ScriptableObject
    {
        [SerializeField]
        public List<Feature> features;

        public FeatureSet()
        {
            features = new List<Feature>();
        }
    }
}
