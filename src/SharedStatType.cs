/*
 * Behavior tree shared variable holding a Stat.Type, implicitly created from a value.
 */
using System;
using BehaviorDesigner.Runtime;
using almost;

[Serializable]
public class SharedStatType : SharedVariable<Stat.Type>
{
    public static implicit operator SharedStatType(Stat.Type value) { return new SharedStatType { Value = value }; }
}
