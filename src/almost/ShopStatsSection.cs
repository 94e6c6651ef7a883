/*
 * Lists shop statistics whose title, color and value are edited in the inspector; each time the
 * section is enabled, it re-binds the serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [System.Serializable]
    public class ShopStat
    {
        public string title;
        public Color color;
        public float value;
    }

    public class ShopStatsSection : ListAdapter<ShopStat>
    {
        public List<ShopStat> stats;

        private void OnEnable()
        {
            Setup(stats);
        }

        public void Setup(List<ShopStat> data)
        {
            SetItems(data);
        }
    }
}
