/*
 * Concrete shop item asset that adds a description, a price, an unlock level, per-type values and
 * requirements to BI. Values are looked up through a dictionary built from itemValues on first
 * use. Most derived numbers, such as sale price, item level and the stats of subclasses, come from
 * GetRealValue, which turns a missing value into 0. ItemValue pairs a Value type with a number;
 * ItemRequirement lists acceptable items plus an optional value they must match.
 */
using CleverCrow.Fluid.SimpleSpellcheck;
using System;
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    [CreateAssetMenu(menuName = "Items/ShopItem")]
    public class ShopItem : BI
    {
        [TextArea(5, 10)][TextAreaSpellCheck]
        public string description;
        public int price;
        public int unlockLevel;

        public List<ItemValue> itemValues = new List<ItemValue>();
        public List<ItemRequirement> itemRequirements = new List<ItemRequirement>();
        public bool hidden;
        [NonSerialized]
        private Dictionary<Value.Type, ItemValue> valueDic = new Dictionary<Value.Type, ItemValue>();
        public bool stackable;

        public int maxAmount = -1;//maximum amount of the same item the player can carry
        

        public override int Price
        {
            get { return price; }
        }
        public int Quantity
        {
            get
            {
                return 1;
            }
        }
        public virtual string Description
        {
            get { if (!string.IsNullOrEmpty(description)) 
                    return description;
                return ItemName;
            }
        }
        /// <summary>
        /// The Cash value wins when it is above zero; with Cash 0 or missing and a price of 50, the
        /// result is 50.
        /// </summary>
        public virtual int SalePrice
        {
            get {
                int val = GetRealValue(Value.Type.Cash);
                if (val > 0)
                    return val;

                return price;
            }
        }

        public override int UnlockLevel
        {
            get
            {
                return unlockLevel;
            }
        }
        public override int ItemLevel
        {
            get
            {
                return GetRealValue(Value.Type.ItemLevel);
            }
        }

        [NonSerialized]
        private bool dicReady = false;

        public override ItemValue GetValue(Value.Type type)
        {
            // The dictionary is built only once, so later edits to itemValues are not seen.
            if (!dicReady)
            {
                SetupValueDic();
            }

            ItemValue val = null;
            valueDic.TryGetValue(type, out val);
            return val;
        }

        public override int GetRealValue(Value.Type type)
        {
            ItemValue  val = GetValue(type);
            if (val == null)
                return 0;
            return val.value;
        }

        void SetupValueDic()
        {
            // The flag is set before the dictionary is filled, and Dictionary.Add throws on a
            // repeated type. Duplicates in itemValues therefore fail on the first lookup and leave
            // the dictionary partly filled, with no retry.
            dicReady = true;
            for (int i = 0; i < itemValues.Count; i++)
            {
                valueDic.Add(itemValues[i].valueType.type, itemValues[i]);
            }
        }
        
        /// <summary>
        /// Returns true for the first requirement that lists the item and either has no value type
        /// or matches that value exactly. For example, a requirement of ItemLevel 2 accepts an item
        /// at level 2 but not one at level 3. With no requirements, it returns false.
        /// </summary>
        public bool DoesItemFitRequirement(ShopItem shopItem)
        {
            for (int i = 0; i < itemRequirements.Count; i++)
            {
                ItemRequirement req = itemRequirements[i];
                if (req.items.Contains(shopItem))
                {
                    if(req.valueType==null)
                        return true;
                    ItemValue val = shopItem.GetValue(req.valueType.type);
                    if (val != null)
                    {
                        if (val.value == req.value)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool IsUnlocked(int cLevel)
        {
            return true;
        }

        public void Unlock()
        {

        }

        
    }

    [System.Serializable]
    public class ItemValue
    {
        [SerializeField]
        public Value valueType;
        public int value;
        public bool showInStats = true;
    }
    [System.Serializable]
    public class ItemRequirement
    {
        public List<ShopItem> items = new List<ShopItem>();
        public ShopItem Item
        {
            get
            {
                // Throws when items is empty.
                return items[0];
            }
        }
        public Value valueType;
        public int value;
    }
}
