/*
 * Defines the base item asset that every shop item type shares: a category, a use mode, a display
 * name, a preview sprite, a prefab and an addressable asset reference. Its virtual members return
 * neutral defaults: level 0, no values, and a price from an auto-property. The ShopItem subclass
 * overrides them with data from its own fields.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;


namespace almost
{
    public class BI : ScriptableObject
    {
        public enum Type
        {
            Shop,
            Upgrade,
            Product
        }
        public enum Use
        {
            None,
            Consume,
            Place,
            Use
        }
        public Type type;
        public Use use;
        public string itemName;
        public virtual string ItemName
        {
            get { return itemName; }
        }

        public string id;
        /// <summary>
        /// Falls back to the asset's object name when id is null or empty, so an item without an
        /// explicit id is identified by its asset name.
        /// </summary>
        public string ID
        {
            get
            {
                if(!String.IsNullOrEmpty(id))
                    return id;
                return name;
            }
        }
        
        public ParentCategory parentCategory;
        public Category category;
        public Sprite preview;
        public GameObject prefab;
        public AssetReference asset;

        public virtual GameObject Prefab
        {
            get
            {
                return prefab;
            }
        }

        public virtual int UnlockLevel
        {
            get { return 0; }
        }
        public virtual int ItemLevel
        {
            get { return 0; }
        }
        
        public bool autoReequip;
        public bool isSpotCompat;

        /// <summary>
        /// Base items carry no values: GetValue yields null and GetRealValue yields 0 for every
        /// type, so callers must handle both when an item is not a ShopItem.
        /// </summary>
        public virtual ItemValue GetValue(Value.Type type)
        {
            return null;
        }
        public virtual int GetRealValue(Value.Type type)
        {
            return 0;
        }

        public virtual int Price
        {
            get;
            set;
        }
    }
}
