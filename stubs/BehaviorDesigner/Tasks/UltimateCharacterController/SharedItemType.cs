// Stand-in for the Behavior Designer / Ultimate Character Controller add-on's SharedItemType: a shared variable holding an item type.
using System;
using Opsive.UltimateCharacterController.Inventory;

namespace BehaviorDesigner.Runtime.Tasks.UltimateCharacterController
{
    [Serializable]
    public class SharedItemType : SharedVariable<ItemType> { public static implicit operator SharedItemType(ItemType value) => new SharedItemType { mValue = value }; }
}
