/*
 * Indexes the items of every listed container by ID, by subcategory and by parent category, so
 * lookups need not scan the containers. Each query runs Setup on first use, and Setup rebuilds all
 * indexes from mainCategories and itemContainers by feeding each container to AddContainer.
 * AddContainer can extend the indexes later, but a container added before the first query is lost
 * when that query triggers Setup. Lookups with an unknown key log an error and return null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu]
    public class DataBase : ScriptableObject
    {
        /// <summary>
        /// This flag is not serialized, so it starts false each time the asset is loaded and the
        /// indexes are rebuilt lazily.
        /// </summary>
        [System.NonSerialized] bool setup;
        public List<ItemContainer> itemContainers = new List<ItemContainer>();
        public List<ParentCategory> mainCategories = new List<ParentCategory>();
        public List<Value> valueTypes = new List<Value>();
        /// <summary>
        /// Maps an item ID to its item, and a later item with the same ID replaces an earlier one.
        /// </summary>
        Dictionary<string, BI> main = new Dictionary<string, BI>();
        Dictionary<ParentCategory, List<BI>> parentDic = new Dictionary<ParentCategory, List<BI>>();
        Dictionary<Category, List<BI>> subDic = new Dictionary<Category, List<BI>>();
        List<BI> items=new List<BI>();


        public BI GetItem(string id)
        {
            if (!setup)
            {
                Setup();
            }
            // A null id makes ContainsKey throw instead of reaching the error branch.
            if (main.ContainsKey(id))
            {
                return main[id];
            }
            else
            {
                Debug.LogError($"Item ID:{id} not found in database: {name}");
                return null;
            }
        }

        public List<BI> GetItems(ParentCategory shopCategory, Category itemCategory)
        {
            if (!setup)
            {
                Setup();
            }
            if (parentDic.ContainsKey(shopCategory))
            {
                // Builds a new list of the parent category's items whose subcategory equals
                // itemCategory exactly, so no match gives an empty list and not null.
                return parentDic[shopCategory].FindAll(i => i.category == itemCategory).ToList();
            }
            else
            {
                Debug.LogError($"Category:{shopCategory} not found in database: {name}");
                return null;
            }
        }

        public List<BI> GetCategoryItems(Category itemCategory)
        {
            if (!setup)
            {
                Setup();
            }
            // Only subcategories that some item uses get a key, so an unused subcategory logs an
            // error and returns null.
            if (subDic.ContainsKey(itemCategory))
            {
                // Returns the index's own list, so a caller that edits it changes the database
                // until the next Setup.
                return subDic[itemCategory];
            }
            else
            {
                Debug.LogError($"Category:{itemCategory} not found in database: {name}");
                return null;
            }
        }

        public List<BI> GetParentCategoryItems(ParentCategory shopCategory)
        {
            if (!setup)
            {
                Setup();
            }
            // Every entry of mainCategories has a key even when it has no items, so such a
            // category returns an empty list.
            if (parentDic.ContainsKey(shopCategory))
            {
                return parentDic[shopCategory];
            }
            else
            {
                Debug.LogError($"Category:{shopCategory} not found in database: {name}");
                return null;
            }
        }

        public List<BI> GetAllItems()
        {
            if (!setup)
            {
                Setup();
            }
            // Holds an item once for each container that lists it, whereas the category lists skip
            // repeats.
            return items;
        }

        public void Setup()
        {
            // The fresh collections discard everything, including items that earlier AddContainer
            // calls added.
            main = new Dictionary<string, BI>();
            items = new List<BI>();
            AddCategoriesToDic();
            foreach (ItemContainer container in itemContainers)
            {
                AddContainer(container);
            }
            setup = true;
        }

        public void AddContainer(ItemContainer container)
        {
            foreach (BI item in container.items)
            {
                main[item.ID] = item;
                items.Add(item);
                // Items with no category or parent category can still be found by ID and through
                // GetAllItems.
                if (item.category != null)
                {
                    if (!subDic.ContainsKey(item.category))
                    {
                        subDic.Add(item.category, new List<BI>());
                    }
                    List<BI> itms = subDic[item.category];
                    // This check keeps an item that appears in two containers from being listed
                    // twice.
                    if (!itms.Contains(item))
                    {
                        itms.Add(item);
                    }
                }
                if (item.parentCategory != null)
                {
                    // A parent category that is missing from mainCategories gets its key here on
                    // first use.
                    if (!parentDic.ContainsKey(item.parentCategory))
                    {
                        parentDic.Add(item.parentCategory, new List<BI>());
                    }
                    List<BI> itms = parentDic[item.parentCategory];
                    if (!itms.Contains(item))
                    {
                        itms.Add(item);
                    }
                }
            }
        }

        private void AddCategoriesToDic()
        {
            parentDic = new Dictionary<ParentCategory, List<BI>>();
            foreach (ParentCategory category in mainCategories)
            {
                if (!parentDic.ContainsKey(category))
                {
                    parentDic.Add(category, new List<BI>());
                }
            }
            subDic = new Dictionary<Category, List<BI>>();
        }
    }
}
