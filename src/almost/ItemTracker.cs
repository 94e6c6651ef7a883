/*
 * Caches every Item under this GameObject at Start and finds them by ItemType. It returns either
 * the Item itself or the object it currently shows, falling back to the third-person object.
 */
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Items;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    public class ItemTracker : MonoBehaviour
    {
        List<Item> items;

        void Start()
        {
            // The list is filled only here, so calls made before Start find it null and throw, and
            // Items added later are never found.
            items = GetComponentsInChildren<Item>().ToList();
        }

        public Item GetItem(ItemType itemType)
        {
            return items.FirstOrDefault(i => i.ItemDefinition == itemType);
        }

        /// <summary>
        /// return 1P object if it has one, or 3P object (they are all different)
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public GameObject GetVisibleObject(ItemType itemType)
        {
            Item item = items.FirstOrDefault(i => i.ItemDefinition == itemType);
            if (item == null) return null;

            GameObject _visibleObject=null;

            if (item.ActivePerspectiveItem != null)
            {
                _visibleObject = item.GetVisibleObject();
            }

            // Reached when there is no active perspective item or it returned no object, so
            // ThirdPersonPerspectiveItem must be set.
            if (_visibleObject == null) _visibleObject = item.ThirdPersonPerspectiveItem.Object;

            return _visibleObject;
        }
    }
}
