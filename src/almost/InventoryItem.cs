using DG.Tweening;
using Opsive.Shared.Events;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using I2.Loc;
using Opsive.Shared.Inventory;

namespace almost
{
    /// <summary>
    /// Serializable, so the public fields are what gets saved; item is found again from id when it
    /// is missing.
    /// </summary>
    [Serializable]
    public class InventoryItem
    {
        public virtual bool Locked { get; set; }

        public virtual bool Unlimited { get; set; }

        public virtual bool IsFavorite { get; set; }

        public string id;

        /// <summary>
        /// Setting the field directly skips the container; the Quantity property goes through it.
        /// </summary>
        public int quantity;
        public float quality;

        public BI item;

        /// <summary>
        /// Reference to parent Inventory
        /// </summary>
        public InventoryContainer inventoryContainer { get; set; }

        /// <summary>
        /// Property with touchpoints for setting quantity.  Quality is inherited from Inventory
        /// </summary>
        public int Quantity
        {
            get
            {
                return quantity;
            }

            set
            {
                // With a container set, the difference is applied there as an add or a remove, and
                // then the field is set as well.
                if(inventoryContainer != null)
                {
                    if (value < quantity)
                    {
                        inventoryContainer.Remove(item, SimpleQuality, quantity - value);
                    }
                    else
                    {
                        inventoryContainer.Add(item, SimpleQuality, value - quantity);
                    }
                }

                quantity = value;
            }
        }

        /// <summary>
        /// Quality of item.  0%, 10%, 20% ... 80%, 90%, 100%
        /// </summary>
        public int SimpleQuality
        {
            // Rounds to the nearest tenth, then scales: 0.74 gives 70, 0.75 gives 80.
            get
            {
                return Mathf.Clamp(Mathf.RoundToInt(quality * 10) * 10, 0, 100);
            }
            set
            {
                // Takes a percentage: 85 stores 0.85; values outside 0 to 100 are clamped.
                quality = Mathf.Clamp((float)value * 0.01f, 0, 1);
            }
        }

        /// <summary>
        /// Data of Item
        /// </summary>
        public byte[] payload = new byte[0];

        /// <summary>
        /// Needed for deserialization and the new() constraint.
        /// </summary>
        public InventoryItem() { }

        /// <summary>
        /// quality is a percentage, 0 to 100, and goes through SimpleQuality.
        /// </summary>
        public InventoryItem(BI itm, int quantity, int quality)
        {
            Item = itm;
            this.quantity = quantity;
            SimpleQuality = quality;
        }


        /// <summary>
        /// Gets and sets BaseItem.  If id is set will get BaseItem from id from DB.
        /// </summary>
        public virtual BI Item
        {
            get
            {
                // Fills item in lazily from the DB by id, the path taken after a load.
                if (item == null && !string.IsNullOrEmpty(id))
                {
                    item = Singleton<DB>.Instance.GetItem(id);
                }

                return item;
            }
            set
            {
                // Keeps id matching the item so the item can be found again after saving.
                item = value;

                if (value != null)
                {
                    id = value.ID;
                }
                else
                {
                    id = "";
                }
            }
        }


        /// <summary>
        /// Serializes object and sets payload.  Used to set data
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        public virtual void SetPayload<T>(T data)
        {
            // A null value leaves the old payload in place.
            if(data != null)
            {
                payload = Serializer.SerializeValue<T>(data);
            }

        }

        /// <summary>
        /// Deserializes object and returns Data.  Used to get data
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public virtual T GetPayload<T>()
        {
            // An empty or missing payload gives default(T), so an unset bool reads as false.
            if (payload == null || payload.Length == 0)
                return default(T);

            return (T)Serializer.DeserializeValue<T>(payload);
        }

    }
}
