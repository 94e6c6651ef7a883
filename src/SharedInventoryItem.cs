/*
 * Behavior tree shared variable holding an InventoryItem, implicitly created from a plain value.
 */
using System;
using BehaviorDesigner.Runtime;
using almost;

[Serializable]
public class SharedInventoryItem : SharedVariable<InventoryItem>
{
    public static implicit operator SharedInventoryItem(InventoryItem value) { return new SharedInventoryItem { Value = value }; }
}
