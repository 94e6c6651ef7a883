/*
 * Starts or ends an interaction between this agent and the NPC in targetGO, depending on
 * startInteract. When starting, it claims the NPC only if CanInteract allows it. When ending, it
 * releases the NPC only if this agent holds the interaction. With alwaysReturnSuccess set, the
 * missing-target, missing-NPC and refused cases report success instead of failure.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class InteractWithNPC : Action
	{
		public SharedGameObject targetGO;
		public bool startInteract;
		public bool alwaysReturnSuccess;

		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			if (targetGO.Value == null)
			{
				if (!alwaysReturnSuccess)
                {
					return TaskStatus.Failure;
				} else
                {
					return TaskStatus.Success;
                }
			}
			NPC npc = targetGO.Value.GetCachedComponent<NPC>();
			if (npc == null)
			{
				if (!alwaysReturnSuccess)
				{
					return TaskStatus.Failure;
				} else
				{
					return TaskStatus.Success;
				}
			}
			if (startInteract)
			{
				if (!npc.CanInteract(gameObject))
				{
					if (!alwaysReturnSuccess)
					{
						return TaskStatus.Failure;
					} else
					{
						return TaskStatus.Success;
					}
				}
				npc.Interact(gameObject);
				return TaskStatus.Success;
			} else
			{
				if (npc.IsInteracting && npc.InteractedBy == gameObject)
				{
					npc.Interact(null);
				}
				// Ending always reports success, even when nothing was released.
				return TaskStatus.Success;
			}
		}
	}
}
