/*
 * Product asset type whose unlocked flag and purchase count live in VSS under "P_" and "PB_" plus
 * its ID. Price and profit are derived from its level.
 */
using UnityEngine;

namespace almost.WF
{
    [CreateAssetMenu(fileName = "WFProduct", menuName = "WeedFactory/Product", order = 1)]
    public class ProductItem : WFItem
    {
        #region PublicVars

        public ProductItem makesProduct;

        public ProductItem MakesProduct
        {
            get { return makesProduct; }
        }

        public bool IsUnlocked
        {
            get { return VSS.Get<bool>("P_" + ID, false); }
            set
            {
                VSS.Set("P_" + ID, value);
                

            }
        }

        public int TimesBought
        {
            get { return VSS.Get<int>("PB_" + ID, 0); }
            set
            {
                VSS.Set("PB_" + ID, value);
            }
        }

        float BasePrice
        {
            get { return 250 * Mathf.Pow(2.7f,level-1); }
        }

        public long PurchasePrice
        {
            // Example: level 2 bought twice gives 250 × 2.7 × 1.2² ≈ 972, which is ceiled, then
            // divided and multiplied by 10 in integers, giving 970.
            get { return Mathf.CeilToInt(BasePrice * Mathf.Pow(1.2f, TimesBought))/10*10; }//level increases price quickly
        }

        public float Profit
        {
            // Level 0 earns nothing, and from level 1 up profit doubles per level, so level 3
            // gives 4.
            get { if (level == 0) return 0;
                if (level == 1) return 1;


                return Mathf.Pow(2, (level - 1)) ; }
        }

        #endregion

        #region PrivateVars

        public GameObject prefab;


        public string sound;

        public string Sound {
            get { return sound; }
        }


        #endregion
    }

}
