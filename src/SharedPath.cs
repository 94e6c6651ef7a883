/*
 * Behavior tree shared variable holding a TargetPath, implicitly created from a value.
 */
using System;
using BehaviorDesigner.Runtime;
using almost;

[Serializable]
public class SharedPath : SharedVariable<TargetPath>
{
    public static implicit operator SharedPath(TargetPath value) { return new SharedPath { Value = value }; }
}
