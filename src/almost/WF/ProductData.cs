/*
 * Serializable link to a product by ID. It resolves the ProductItem through WFDB and caches it in
 * a field that is not serialized.
 */
using UnityEngine;
using System;

namespace almost.WF
{
    [Serializable]
    public class ProductData
    {
        #region PublicVars
        public string _productID;
        public string _makesID;


        [NonSerialized]
        private ProductItem _product;
        public ProductItem Product
        {
            get
            {
                if (string.IsNullOrEmpty(_productID)) return null;

                // The lookup waits for WFDB to be ready. Until then, only a product assigned
                // through the setter is returned.
                if(_product==null && WFDB.isReady)
                _product = WFDB.GetItem<ProductItem>(_productID);

                return _product;
            }
            set
            {
                _product = value;
                _productID = value ? value.ID : "";
            }
        }


        public ProductItem MakesProduct
        {
            get
            {
                // With no ID of its own, or before WFDB is ready, this falls back to what the
                // linked product makes. The lookup result is not cached.
                if (string.IsNullOrEmpty(_makesID)|| !WFDB.isReady) return Product != null ? Product.MakesProduct : null;

                return WFDB.GetItem<ProductItem>(_makesID);
            }
            set
            {
                _makesID = value ? value.ID : "";
            }
        }

        public long lastReward = 0;
        public float rewardIncrement = 1;
        #endregion

    }
}
