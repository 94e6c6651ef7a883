/*
 * Behavior tree action that adds no behavior of its own to the base Action class.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using almost;

public class StealMerch : Action
{
	public StealMerch() {
		
	}
}
