/*
 * Item database asset. Setup copies the shelf, background, product, box and upgrade lists, in that
 * order, into the static database list shared by every instance. isReady stays false until the
 * copy finishes. The static lookups read that list and return the first match or null, and
 * WeedFactory.Awake calls Setup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost.WF
{
    [CreateAssetMenu(fileName = "WFDatabase", menuName = "WeedFactory/WFDatabase", order = 1)]
    public class WFDB : ScriptableObject
    {
        public List<ShelfItem> shelves;
        public List<ShelfItem> backgrounds;
        public List<BoxItem> boxes;
        public List<ProductItem> products;
        public List<UpgradeItem> upgrades;

        public List<AnimationAsset> productAnims;
        public static List<WFItem> database;
        public static SimpleInventory inventory;
        public static bool isReady = false;

        public static T GetItem<T>(string itemID) where T : WFItem
        {
            // Returns null when no item has the ID or when the first match is not a T; because of
            // the copy order, a shelf wins over a product with the same ID.
            return database.FirstOrDefault(a => a.ID == itemID) as T;
        }

        public ShelfItem GetRandomShelf(int level = 0)
        {
            // Only free shelves (price 0) of type Shelf qualify; returns null when there are none.
            var options = shelves.FindAll(a => a.type == Type.Shelf && a.price == 0).ToList();
            if (options.Count > 0)
            {
                return options[Random.Range(0, options.Count)];
            }

            return null;

        }

        public static ProductItem GetProductLevel(int level)
        {
            return database.FirstOrDefault(a => a.type == Type.Product && a.level == level) as ProductItem;
        }

        /// <summary>
        /// Random.Range excludes the upper bound and this one starts at 1, so index 0, the drag
        /// animation, is never picked and at least two entries are needed.
        /// </summary>
        public AnimationAsset RandomFaceAnimation => productAnims[Random.Range(1, productAnims.Count)];
        
        public void Setup()
        {
            isReady = false;
            database = new List<WFItem>();

            foreach (var shelf in shelves)
            {
                database.Add(shelf);
            }

            foreach (var background in backgrounds)
            {
                database.Add(background);
            }

            foreach (var product in products)
            {
                database.Add(product);
            }

            foreach (var box in boxes)
            {
                database.Add(box);
            }

            foreach (var upgrade in upgrades)
            {
                database.Add(upgrade);
            }

            isReady = true;
        }
    }
}
