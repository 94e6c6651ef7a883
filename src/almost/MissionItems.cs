/*
 * Base for missions that keep a list of counted InventoryItems in the mission's save payload.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public abstract class MissionItems : Mission
    {
        [System.Serializable]
        public class ItemsMissionData
        {
            public List<InventoryItem> items = new List<InventoryItem>();
        }

        protected ItemsMissionData itemData;

        public override void PostLoad()
        {
            var data = this.data.GetPayload<ItemsMissionData>();

            // Without a saved payload the list starts empty, so subclasses can append to itemData
            // after load.
            if(data == null)
            {
                itemData = new ItemsMissionData();
            }else
            {
                itemData = data;
            }
        }

        public override void PreSave()
        {
            data.SetPayload<ItemsMissionData>(itemData);
        }

        public override void Reset()
        {
            // Recorded items are cleared before the base reset runs.
            itemData = new ItemsMissionData();
            base.Reset();
        }
    }
}
