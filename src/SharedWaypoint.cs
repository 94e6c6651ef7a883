/*
 * Behavior tree shared variable holding a Waypoint, implicitly created from a value.
 */
using System;
using BehaviorDesigner.Runtime;
using almost;

[Serializable]
public class SharedWaypoint : SharedVariable<Waypoint>
{
    public static implicit operator SharedWaypoint(Waypoint value) { return new SharedWaypoint { Value = value }; }
}
