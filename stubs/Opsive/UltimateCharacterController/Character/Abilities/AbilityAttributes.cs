// Stand-in for Opsive's ability attributes (Default*, AllowDuplicateTypes) and the AbilityStartType/AbilityStopType/AbilityBoolOverride enums: markers that carry their values.
using System;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    public enum AbilityStartType { Automatic, Manual, ButtonDown, ButtonDownContinuous, DoublePress, LongPress, Tap, Axis, Custom }
    public enum AbilityStopType { Automatic, Manual, ButtonUp, ButtonDown, ButtonToggle, LongPress, Axis, Custom }
    public enum AbilityBoolOverride { NoOverride, True, False }

    [AttributeUsage(AttributeTargets.Class)] public class DefaultStartType : Attribute { public AbilityStartType StartType { get; } public DefaultStartType(AbilityStartType startType) { StartType = startType; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultStopType : Attribute { public AbilityStopType StopType { get; } public DefaultStopType(AbilityStopType stopType) { StopType = stopType; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultInputName : Attribute { public string InputName { get; } public int Index { get; } public DefaultInputName(string inputName, int index = 0) { InputName = inputName; Index = index; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultState : Attribute { public string State { get; } public DefaultState(string state) { State = state; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultAbilityIndex : Attribute { public int Value { get; } public DefaultAbilityIndex(int value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultItemStateIndex : Attribute { public int Value { get; } public DefaultItemStateIndex(int value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultAbilityIntData : Attribute { public int Value { get; } public DefaultAbilityIntData(int value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultEquippedSlots : Attribute { public int Value { get; } public DefaultEquippedSlots(int value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultAllowPositionalInput : Attribute { public bool Value { get; } public DefaultAllowPositionalInput(bool value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultAllowRotationalInput : Attribute { public bool Value { get; } public DefaultAllowRotationalInput(bool value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultUseGravity : Attribute { public AbilityBoolOverride Value { get; } public DefaultUseGravity(AbilityBoolOverride value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultUseRootMotionPosition : Attribute { public AbilityBoolOverride Value { get; } public DefaultUseRootMotionPosition(AbilityBoolOverride value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultUseRootMotionRotation : Attribute { public AbilityBoolOverride Value { get; } public DefaultUseRootMotionRotation(AbilityBoolOverride value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultDetectHorizontalCollisions : Attribute { public AbilityBoolOverride Value { get; } public DefaultDetectHorizontalCollisions(AbilityBoolOverride value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultDetectVerticalCollisions : Attribute { public AbilityBoolOverride Value { get; } public DefaultDetectVerticalCollisions(AbilityBoolOverride value) { Value = value; } }
    [AttributeUsage(AttributeTargets.Class)] public class AllowDuplicateTypes : Attribute { }
}
