// Stand-in for Opsive's shared inventory identifiers: IItemIdentifier, IItemCategoryIdentifier and ItemDefinitionBase.
using UnityEngine;

namespace Opsive.Shared.Inventory
{
    public interface IItemCategoryIdentifier
    {
        uint ID { get; }
    }

    public interface IItemIdentifier
    {
        uint ID { get; }
        ItemDefinitionBase GetItemDefinition();
        IItemCategoryIdentifier GetItemCategory();
    }

    public abstract class ItemDefinitionBase : ScriptableObject
    {
        public abstract IItemIdentifier CreateItemIdentifier();
        public abstract IItemCategoryIdentifier GetItemCategory();
    }
}
