/*
 * Behavior tree shared variable holding a list of DisplayObject, implicitly created from a plain
 * list.
 */
using System;
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using almost;

[Serializable]
public class SharedDisplayList : SharedVariable<List<DisplayObject>>
{
    public static implicit operator SharedDisplayList(List<DisplayObject> value) { return new SharedDisplayList { Value = value }; }
}
