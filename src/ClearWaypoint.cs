/*
 * Action that empties the shared waypoint variable and always succeeds in one tick.
 */
using BehaviorDesigner.Runtime.Tasks;

public class ClearWaypoint : Action
{
	public SharedWaypoint targetWaypoint;

	public override TaskStatus OnUpdate()
	{
		targetWaypoint.Value = null;
		return TaskStatus.Success;
	}
}
