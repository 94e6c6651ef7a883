// Stand-in for Opsive's ItemType, Category and ItemCollection: item definitions with an ID and a category, kept in a collection.
using System;
using Opsive.Shared.Inventory;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Inventory
{
    public class Category : ScriptableObject, IItemCategoryIdentifier
    {
        [SerializeField] protected uint m_ID;
        public uint ID { get => m_ID; set => m_ID = value; }
    }

    public class ItemType : ItemDefinitionBase, IItemIdentifier
    {
        [SerializeField] protected uint m_ID;
        [SerializeField] protected Category m_Category;
        [SerializeField] protected int m_Capacity = int.MaxValue;
        public uint ID { get => m_ID; set => m_ID = value; }
        public Category Category { get => m_Category; set => m_Category = value; }
        public uint[] CategoryIDs => m_Category == null ? new uint[0] : new[] { m_Category.ID };
        public int Capacity { get => m_Capacity; set => m_Capacity = value; }
        public ItemDefinitionBase GetItemDefinition() => this;
        public override IItemIdentifier CreateItemIdentifier() => this;
        public override IItemCategoryIdentifier GetItemCategory() => m_Category;
        IItemCategoryIdentifier IItemIdentifier.GetItemCategory() => m_Category;
    }

    public class ItemCollection : ScriptableObject
    {
        [SerializeField] protected ItemType[] m_ItemTypes = new ItemType[0];
        [SerializeField] protected Category[] m_Categories = new Category[0];
        public ItemType[] ItemTypes { get => m_ItemTypes; set => m_ItemTypes = value; }
        public Category[] Categories { get => m_Categories; set => m_Categories = value; }
    }
}
