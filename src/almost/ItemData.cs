using System;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    /// <summary>
    /// Save record of one placed object. The pose is local to its parent or anchor; the item is
    /// found again from soName after a load, and extra state is kept as a payload in byteData.
    /// </summary>
    [Serializable]
    public class ItemData : BaseData
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public float quality;
        public byte[] byteData = new byte[0];
        public List<ItemData> attachedItems = new List<ItemData>();

        [NonSerialized] BI so;

        /// <summary>
        /// Looked up lazily from soName through the DB; setting it keeps soName in step.
        /// </summary>
        public BI Item
        {
            get
            {
                if (so == null && !string.IsNullOrEmpty(soName))
                    so = Singleton<DB>.Instance.GetItem(soName);
                return so;
            }
            set
            {
                so = value;
                soName = value != null ? value.ID : "";
            }
        }

        /// <summary>
        /// Quality as a percentage in steps of ten, the same scale as InventoryItem.SimpleQuality.
        /// </summary>
        public int Quality
        {
            get { return Mathf.Clamp(Mathf.RoundToInt(quality * 10) * 10, 0, 100); }
            set { quality = Mathf.Clamp(value * 0.01f, 0, 1); }
        }

        public T GetItem<T>() where T : BI
        {
            return Item as T;
        }

        public void SetPayload<T>(T data)
        {
            if (data != null)
                byteData = Serializer.SerializeValue<T>(data);
        }

        public T GetPayload<T>()
        {
            if (byteData == null || byteData.Length == 0)
                return default(T);
            return Serializer.DeserializeValue<T>(byteData);
        }
    }
}
