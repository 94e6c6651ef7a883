/*
 * Per-shop table of modifiers that upgrades raise and lower, and that ShopData adds to its
 * popularity and promo figures. Entries come from the serialized list. Awake indexes them by their
 * Value key for the Value-based calls, and a duplicate key there throws at Dictionary.Add.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class ShopValues : MonoBehaviour {
        public List<ShopValue> shopValues = new List<ShopValue>();

        private Dictionary<Value, ShopValue> dic = new Dictionary<Value, ShopValue>();

        private void Awake()
        {
            foreach(ShopValue v in shopValues) {
                dic.Add(v.valueType, v);
            }
        }

        public int GetValue(Value value) {
            if(dic.ContainsKey(value)) {
                return dic[value].value;
            }

            return 0;
        }

        /// <summary>
        /// Linear scan that returns the first entry with this type and id, or 0. id defaults to -1,
        /// the form GetPromo uses.
        /// </summary>
        public int GetValue(Value.Type valueType, int id = -1) {
            for(int i = 0; i < shopValues.Count; i++) {
                ShopValue sv = shopValues[i];
                if(sv.valueType.type == valueType && sv.valueType.id == id) {
                    return sv.value;
                }
            }

            return 0;
        }

        /// <summary>
        /// Unknown keys are ignored. Additive entries accumulate: 5 becomes 8 after SetValue(v, 3)
        /// and 5 again after SetValue(v, -3). Other entries take the new value outright.
        /// </summary>
        public void SetValue(Value valueType, int value) {
            if(dic.ContainsKey(valueType)) {
                ShopValue sValue = dic[valueType];
                if (sValue.additive) {
                    sValue.value += value;
                }
                else {
                    sValue.value = value;
                }
            }
        }
    }

    [Serializable]
    public class ShopValue : ItemValue {
        public bool additive = false;
    }
}
