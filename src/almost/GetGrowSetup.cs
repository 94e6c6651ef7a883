/*
 * Acts as a behavior tree condition: it succeeds when the shared targetObject holds a GameObject
 * and fails when it is null, and it changes no state.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace almost
{
	public class GetGrowSetup : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject targetObject;
		public SharedGameObject targetSetup;
		//------------------------------------------------------------------------------
		public override void OnStart()
		{
			
		}
		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			// Because Unity overloads == for its objects, a destroyed GameObject also compares
			// equal to null here and fails.
			if (targetObject.Value == null)
			{
				return TaskStatus.Failure;
			}
			return TaskStatus.Success;
		}
	}
}
