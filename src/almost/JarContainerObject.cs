/*
 * A jar container that accepts attachments, saves attached children's item data without
 * duplicates, and shows a "full" sticker when UpdateWeed gets a fraction of 1 or more.
 */
using UnityEngine;

namespace almost
{
    public class JarContainerObject : PlacableBaseObject<SpotData>
    {
        public Transform fullSticker;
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
            if (childBO != null && Data.attachedItems.Contains(childBO.itemData))
            {
                Data.attachedItems.Remove(childBO.itemData);
            }
            base.OnChildDetached(childBO);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The sticker starts hidden each time the object is enabled, until UpdateWeed is
            // called.
            fullSticker.gameObject.SetActive(false);
        }

        public override void PickupObject()
        {
            base.PickupObject();
        }

        public override void PlaceObject(GameObject parentObject)
        {
            base.PlaceObject(parentObject);
        }

        /// <summary>
        /// No partial display; anything below 1, including 0, hides the sticker.
        /// </summary>
        public void UpdateWeed(float percent)
        {
            if (percent >= 1)
            {
                fullSticker.gameObject.SetActive(true);
            }
            else
            {
                fullSticker.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
