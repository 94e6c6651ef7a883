/*
 * Asset holding a list of items, with helpers that check for duplicate IDs, sort by unlock level,
 * log levels and prices, and pass item names through a translation helper. ItemTable is either set
 * by hand or derived from the first item's type name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "Items/Container")]
    public class ItemContainer : ScriptableObject
    {
        public List<BI> items;
        public string itemTable;
        bool HasNoDuplicateIDs(List<BI> itms, ref string errorMessage)
        {
            HashSet<string> searchIDs = new HashSet<string>();
            foreach (BI item in itms)
            {
                // HashSet.Add returns false for an ID it has already seen, so the first duplicate
                // ends the check, and errorMessage keeps its passed value when all IDs are unique.
                if (!searchIDs.Add(item.ID))
                {
                    errorMessage = $"ERROR: {item.name}'s Unique ID: {item.ID} has already been defined!";
                    return false;
                }
            }
            return true;
        }

        public string ItemTable
        {
            get
            {
                if (!string.IsNullOrEmpty(itemTable))
                {
                    return itemTable;
                }
                if (items.Count > 0)
                {
                    // Drops the first seven characters of the full type name, so for a type in
                    // this namespace "almost.SeedItem" becomes "SeedItem".
                    return items[0].GetType().ToString().Remove(0, 7);
                }
                return "";
            }
        }

        void OrderByLevel()
        {
            // OrderBy is a stable sort, so items with the same unlock level keep their current
            // order.
            items = items.OrderBy(x => x.UnlockLevel).ToList();
        }

        void PrintItemLevels()
        {
            foreach (BI item in items)
            {
                // Expects each item to be a ShopItem so that it has a price.
                Debug.Log(item.name + " L:" + item.UnlockLevel + " P: " + (item as ShopItem).price);
            }
        }

        void TranslateItemNames()
        {
            // A ScriptableObject cannot run coroutines itself, so StaticCoroutine hosts the
            // routine.
            StaticCoroutine.Start(TranslateAll(false));
        }
        void OverwriteTranslations()
        {
            StaticCoroutine.Start(TranslateAll(true));
        }

        public IEnumerator TranslateAll(bool overwrite)
        {
            foreach (BI item in items)
            {
                TranslationHelper.LocalizeName("ItemNames/" + item.name, item.itemName, true, overwrite);
                // Waits half a second per item, so 40 items take about 20 seconds.
                yield return new WaitForSeconds(0.5f);
            }

            Debug.Log("Translation Finished");
        }
    }
}
