/*
 * A decoration that accepts attachments and mirrors each attached child's item data in
 * Data.attachedItems, skipping duplicates, so attached objects are saved with it.
 */
using UnityEngine;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace almost
{
    public class DecoObject : BaseObject<DecoData>
    {
        public override bool CanPlaceAttachment => true;

        public override void OnChildAttached(BO childBO)
        {
            base.OnChildAttached(childBO);
            if (!Data.attachedItems.Contains(childBO.itemData))
            {
                Data.attachedItems.Add(childBO.itemData);
            }
        }

        public override void OnChildDetached(BO childBO)
        {
            // A null child, or one not in the list, just goes to the base handler.
            if (childBO != null && Data.attachedItems.Contains(childBO.itemData))
            {
                Data.attachedItems.Remove(childBO.itemData);
            }
            base.OnChildDetached(childBO);
        }
    }
}
