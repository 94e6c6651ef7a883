/*
 * Behavior tree shared variable holding a CounterObject, implicitly created from a plain value.
 */
using System;
using BehaviorDesigner.Runtime;
using almost;

[Serializable]
public class SharedCounter : SharedVariable<CounterObject>
{
    public static implicit operator SharedCounter(CounterObject value) { return new SharedCounter { Value = value }; }
}
