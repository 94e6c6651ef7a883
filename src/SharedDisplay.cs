/*
 * Behavior tree shared variable holding a DisplayObject, implicitly created from a plain value.
 */
using System;
using BehaviorDesigner.Runtime;
using almost;

[Serializable]
public class SharedDisplay : SharedVariable<DisplayObject>
{
    public static implicit operator SharedDisplay(DisplayObject value) { return new SharedDisplay { Value = value }; }
}
