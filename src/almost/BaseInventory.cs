/*
 * Generic item store kept as a list of entries of type T, each pairing an item with a quantity and
 * a 0–1 quality. Adds and removes take one of two paths: bud items (strains with no weed
 * reference) keep one entry per item, whose quality is a quantity-weighted average, while all
 * other items keep one entry per item and rounded quality percentage. Each quantity change made
 * through these paths ends in OnInventoryChanged, which subclasses implement. The list is saved
 * and loaded through ASS when the global OnSave and OnLoaded events fire, and merchant inventories
 * skip that persistence.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using I2.Loc;
using Opsive.Shared.Inventory;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public abstract class BaseInventory<T> : MonoBehaviour where T : InventoryItem, new()
    {
        /// <summary>
        /// Backing list of entries; OnLoaded and Delete can replace the instance, so other code
        /// holding a reference may keep an old list.
        /// </summary>
        public List<T> inventory = new List<T>();
        /// <summary>
        /// Shared scratch list that GetInventoryItems and FindWeed clear and refill, so each call's
        /// result is overwritten by the next such call, including the call made inside TotalWeed.
        /// </summary>
        public List<T> items = new List<T>();

        public enum Type { Merchant, Shop, Personal, Storage, Staff }
        public Type inventoryType;

        public abstract void OnInventoryChanged(T inventoryItem);
        public string id;

        #region Interface

        public virtual List<T> Inventory
        {
            get
            {
                return inventory;
            }
        }

        /// <summary>
        /// Collects each distinct parent category from the given entries and orders the categories
        /// by ascending priority; every entry must have a non-null Item here.
        /// </summary>
        public virtual List<ParentCategory> GetParentCategories(List<T> inventory)
        {
            List<ParentCategory> parentCats = new List<ParentCategory>();

            for (int i = 0; i < inventory.Count; i++)
            {
                if (!parentCats.Contains(inventory[i].Item.parentCategory))
                {
                    parentCats.Add(inventory[i].Item.parentCategory);
                }
            }

            parentCats = parentCats.OrderBy(c => c.priority).ToList();

            return parentCats;
        }

        /// <summary>
        /// Persistence key suffix that falls back to the GameObject name when id is null or empty.
        /// </summary>
        public virtual string ID
        {
            get
            {

                if (string.IsNullOrEmpty(id))
                {
                    return gameObject.name;
                }

                return id;
            }
        }

        /// <summary>
        /// The base rule grants ownership to any player id.
        /// </summary>
        public virtual bool IsOwner(string playerID)
        {
            return true;
        }

        public virtual string InventoryName
        {
            get
            {

                return name;
            }
        }

        public virtual Type InventoryType
        {
            get
            {
                return inventoryType;
            }
        }

        /// <summary>
        /// Registers the save and load listeners for as long as the component is enabled; OnDisable
        /// removes the same pair.
        /// </summary>
        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent("OnSave", OnSave);
            EventHandler.RegisterEvent("OnLoaded", OnLoaded);
        }

        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent("OnLoaded", OnLoaded);
        }


        /// <summary>
        /// Empties the list without raising OnInventoryChanged.
        /// </summary>
        public void ClearInventory()
        {
            Inventory.Clear();
        }

        #endregion

        #region Weed

        /// <summary>
        /// Sums the quantities of all bud entries returned by FindWeed.
        /// </summary>
        public int TotalWeed
        {
            get
            {
                List<T> buds = FindWeed();

                int _quantity = 0;

                for (int i = 0; i < buds.Count; i++)
                {
                    _quantity += buds[i].quantity;
                }

                return _quantity;
            }
        }

        /// <summary>
        /// Treats a StrainItem without a weed reference as a bud; any other item, or null, is not a
        /// bud.
        /// </summary>
        public bool IsWeed(BI bi)
        {
            if(bi == null)
            {
                return false;
            }

            if(bi is StrainItem && (bi as StrainItem).weed == null)
            {
                return true;
            }

            return false;
        }

        public virtual void AddWeed(BI item, float rawQuality, int quantity)
        {
            if(item == null)
            {
                return;
            }

            // Matches on the item alone and ignores quality, so one strain has a single entry
            // whose quality is blended.
            T first = First(item);

            if (first == null)
            {
                // T must offer a constructor taking (BI, int, int), or CreateInstance throws; the
                // new entry starts empty with zero quality.
                first = Activator.CreateInstance(typeof(T), new System.Object[] { item, 0, 0 }) as T;
                AddToList(first);
            }

            int total = first.quantity + quantity;

            // Avoids dividing by zero when both the stored and the added quantities are zero.
            if (total == 0)
            {
                total = 1;
            }

            // Weighted average: 10 buds at 0.5 plus 10 at 0.9 gives (5 + 9) / 20 = 0.7.
            float quality = ((first.quality * first.quantity) + (rawQuality * quantity)) / total;

            first.quality = Mathf.Clamp(quality , 0, 1);

            // Quality is set before the quantity changes, because the average must read the old
            // quantity.
            Add(first, quantity);
        }

        public virtual bool RemoveWeed(BI item, int quantity)
        {
            if(item == null)
            {
                return false;
            }

            T first = First(item);

            if(first != null)
            {
                return Remove(first, quantity);
            }

            return false;
        }

        #endregion

        public virtual void Add(BI item, int simpleQuality, int quantity = 1)
        {
            if(item == null)
            {
                return;
            }

            if (IsWeed(item))
            {
                // Converts the percentage to the 0–1 scale, so 80 becomes 0.8.
                AddWeed(item, simpleQuality*0.01f, quantity);
                return;
            }

            // Passing ignoreQuantity as true lets an emptied entry with the same item and quality
            // be refilled instead of duplicated.
            T first = First(item, simpleQuality, true);

            if (first == null)
            {
                first = Activator.CreateInstance(typeof(T), new System.Object[] { item, 0, simpleQuality }) as T;
                AddToList(first);
            }

            Add(first, quantity);
        }

        public virtual bool Remove(BI item, int simpleQuality, int quantity)
        {
            if(item == null)
            {
                return false;
            }

            if (IsWeed(item))
            {
                return RemoveWeed(item, quantity);
            }

            // Here ignoreQuantity is false, so only an entry with stock at that quality matches;
            // otherwise nothing is removed and false is returned.
            T first = First(item, simpleQuality, false);

            if (first != null)
            {
                return Remove(first, quantity);
            }

            return false;
        }


        /// <summary>
        /// Add InventoryItem to Inventory
        /// </summary>
        /// <param name="inventoryItem"></param>
        private void Add(T inventoryItem, int quantity)
        {

            // Resets a negative stored count to zero before adding, so -3 plus 5 yields 5, not 2.
            if (inventoryItem.quantity < 0)
            {
                inventoryItem.quantity = 0;
            }

            inventoryItem.quantity += quantity;

            OnInventoryChanged(inventoryItem);
        }


        /// <summary>
        /// Remove InventoryItem to Inventory
        /// </summary>
        /// <param name="inventoryItem"></param>
        private bool Remove(T inventoryItem, int quantity)
        {
            // Clamps at zero, so removing 5 from 3 leaves 0 and still reports success; this
            // private overload always returns true.
            inventoryItem.quantity -= quantity;

            if (inventoryItem.quantity < 0)
            {
                inventoryItem.quantity = 0;
            }

            // Only pot items are dropped from the list once empty; other items keep a
            // zero-quantity entry until OnLoaded prunes it.
            if(inventoryItem.Item is PotItem && inventoryItem.Quantity < 1)
            {
                inventory.Remove(inventoryItem);
            }

            OnInventoryChanged(inventoryItem);

            return true;
        }

        /// <summary>
        /// Guards against adding the same entry instance twice.
        /// </summary>
        private void AddToList(T inventoryItem)
        {
            if (!Inventory.Contains(inventoryItem))
            {
                Inventory.Add(inventoryItem);
            }
        }

        private void RemoveFromList(T inventoryItem)
        {
            if (Inventory.Contains(inventoryItem))
            {
                Inventory.Remove(inventoryItem);
            }
        }

        /// <summary>
        /// Returns quantity of passed BaseItem
        /// </summary>
        /// <param name="bi"></param>
        /// <returns></returns>
        public virtual int Quantity(BI item)
        {
            if(item == null)
            {
                return 0;
            }

            // Returns the count of the first entry for this item regardless of quality; for a
            // non-bud item held at several qualities, that count covers only one of them.
            T first = First(item);

            if (first != null)
            {
                return first.Quantity;
            }

            return 0;
        }

        public virtual int Quantity(BI item, int simpleQuality)
        {
            if(item == null)
            {
                return 0;
            }

            T first = First(item, simpleQuality);

            if (first != null)
            {
                return first.Quantity;
            }
            return 0;
        }


        public virtual int Quantity(string id)
        {
            // Matches on the stored id string rather than on the resolved item.
            T first = Inventory.FirstOrDefault(itm => itm.id == id);

            if(first != null)
            {
                return first.Quantity;
            }
            return 0;
        }

        /// <summary>
        /// Get List of InventoryItems from Category
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public List<T> GetInventoryItems(Category category)
        {
            List<T> itms = Inventory;

            T itm;
            items.Clear();
            for (int i = 0; i < itms.Count; i++)
            {
                itm = itms[i];
                // Entries whose item cannot be resolved are skipped.
                if(itm.Item != null && itm.Item.category == category)
                {
                    items.Add(itm);
                }
            }
            return items;
        }

        /// <summary>
        /// Get InventoryItem from BaseItem
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual T GetInventoryItem(BI item)
        {
            return First(item);
        }


        /// <summary>
        /// Get List of InventoryItems from ParentCategory
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public List<T> GetInventoryItems(ParentCategory parentCategory, bool includeEmpty = true)
        {

            List<T> itms = Inventory;
            T itm;
            items.Clear();
            for (int i = 0; i < itms.Count; i++)
            {
                itm = itms[i];

                if (itm.Item != null && itm.Item.parentCategory == parentCategory)
                {
                    // With includeEmpty set to false, zero-quantity entries are left out.
                    if (includeEmpty || itm.quantity > 0)
                    {
                        items.Add(itm);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// First InventoryItem from collection of passed item.  Use for key items
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public T First(BI bi)
        {
            List<T> itms = Inventory;
            T itm;
            for (int i = 0; i < itms.Count; i++)
            {
                itm = itms[i];
                // Compares item references, and the first match in list order wins.
                if (itm.Item != null && itm.Item == bi)
                {
                    return itm;
                }
            }

            return default(T);
        }


        /// <summary>
        /// First InventoryItem from collection of passed item quality.  Use for weed and equipment items
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public T First(BI item, int simpleQuality, bool ignoreQuantity = true)
        {
            List<T> itms = Inventory;
            T itm;
            for (int i = 0; i < itms.Count; i++)
            {
                itm = itms[i];
                // Quality matches on the rounded percentage, so stored qualities of 0.68 and 0.72
                // both match 70.
                if (itm.Item != null && itm.Item == item && itm.SimpleQuality == simpleQuality)
                {
                    if (ignoreQuantity || itm.Quantity > 0)
                    {
                        return itm;
                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// Get list of buds.
        /// </summary>
        /// <returns></returns>
        public List<T> FindWeed()
        {
            List<T> itms = Inventory;
            T itm;
            items.Clear();
            for (int i = 0; i < itms.Count; i++)
            {
                itm = itms[i];
                if (itm.Item is StrainItem && (itm.Item as StrainItem).weed == null)
                {
                    items.Add(itm);
                }
            }
            return items;
        }

        public virtual void OnSave()
        {
            // Merchant inventories are never written to the save.
            if (inventoryType != Type.Merchant)
            {
                ASS.Save<List<T>>(this.name, "i_" + ID, inventory);
            }
        }

        public virtual void OnLoaded()
        {
            if (inventoryType != Type.Merchant)
            {

                inventory = ASS.Load<List<T>>(this.name, "i_" + ID, inventory);
            }

            // Runs backwards so that RemoveAt does not shift entries not yet visited; this cleanup
            // also runs for merchant inventories.
            for (int i = inventory.Count - 1; i >= 0; i--)
            {
                T inv = inventory[i];
                if(inv == null || inv.Item == null || inv.quantity <= 0)
                {
                    // Removes null items from inventory
                    // Removes zero quantity items from inventory
                    inventory.RemoveAt(i);
                    continue;
                }
                if(inv.quality < 0)
                {
                    inv.quality = 0;
                }
            }
        }

        /// <summary>
        /// Removes the saved entry under the same key OnSave uses and swaps in a fresh empty list
        /// without raising any change event.
        /// </summary>
        public void Delete()
        {
            ASS.Delete(this.name, "i_" + ID);
            inventory = new List<T>();
        }

        public enum SortMode { None, Name, Price, Level, Quality }
    }
}
