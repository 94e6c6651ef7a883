/*
 * Behavior tree conditional that succeeds when objectOne and objectTwo are closer than
 * maxDistance. An empty objectOne is filled with this task's own object, while an empty objectTwo
 * fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

public class WithinMaxDistance : Conditional
{
	public SharedGameObject objectOne;
	public SharedGameObject objectTwo;
	public SharedFloat maxDistance;

	public override TaskStatus OnUpdate()
	{
		if (objectOne.Value == null) {
			objectOne.Value = gameObject;
		}

		if (objectTwo.Value == null) {
			return TaskStatus.Failure;
		}

		if ( Vector3.Distance(objectOne.Value.transform.position, objectTwo.Value.transform.position) < maxDistance.Value) {
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
