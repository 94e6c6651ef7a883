/*
 * Behavior tree shared variable holding a Shop, implicitly created from a value.
 */
using System;
using BehaviorDesigner.Runtime;
using almost;

[Serializable]
public class SharedShop : SharedVariable<Shop>
{
    public static implicit operator SharedShop(Shop value) { return new SharedShop { Value = value }; }
}
