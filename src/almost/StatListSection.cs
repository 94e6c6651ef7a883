/*
 * Each time the section is enabled, it re-binds its serialized stat entries to the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class StatListSection : ListAdapter<StatData>
    {
        public List<StatData> data;

        private void OnEnable()
        {
            Setup(data);
        }

        public void Setup(List<StatData> data)
        {
            SetItems(data);
        }
    }
}
