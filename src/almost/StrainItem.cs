/*
 * Strain shop item holding plant size, colours and a link to its weed form. Its sale price is read
 * through ASS under "WEED", keyed by ID, and falls back to the Cash value. StrainSettings is a
 * plain serializable record of the same plant fields plus a name and a description.
 */
using ES3Internal;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(fileName = "Strain", menuName = "Items/StrainItem", order = 1)]
    public class StrainItem : ShopItem
    {
        public Vector2 plantSize = Vector2.one;
        public Vector2 sizeVariation;
        public Color colorBud = Color.white;
        public Color colorLeaves = Color.white;

        public StrainItem weed;//reference to its full form
        public Sprite weedPreview;//icon sprite
        public int weedPrice;//weed grind price
        
        
        
        public override int SalePrice
        {
            get
            {
                return ASS.Load<int>("WEED", ID, GetRealValue(Value.Type.Cash));
            }
        }

        void Load()
        {
            // Uses Easy Save to load saved fields into this asset from the key "_" plus ID.
            ES3.LoadInto<StrainItem>("_" + ID, this);
        }

        void Save()
        {
            ASS.Save("", ID, this);
        }

        void SwapSprites()
        {
            Sprite s = preview;
            preview = weedPreview;
            weedPreview = s;
        }
    }
    
    [System.Serializable]
    public class StrainSettings
    {
        public string plantName;
        public string description;
        public Vector2 plantSize;
        public Vector2 sizeVariation;
        public Color colorBud = Color.white;
        public Color colorLeaves  = Color.white;
    }
}
