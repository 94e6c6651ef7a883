/*
 * A condition that succeeds when the attacker in m_Attacker has the same npcData group as this
 * NPC. It fails otherwise, including when either side has no NPC component. With clearIfFriendly
 * set, a friendly attacker is also cleared from the shared variable.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class IsAttackerFriendly : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject m_Attacker;
		public bool clearIfFriendly;
		NPC npc;

		//------------------------------------------------------------------------------
		public override void OnAwake()
		{
			base.OnAwake();
			npc = gameObject.GetCachedComponent<NPC>();
		}

		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			// Expects m_Attacker to hold a GameObject when this runs.
			NPC other = m_Attacker.Value.GetCachedComponent<NPC>();
			if (other != null && npc != null && other.npcData.group == npc.npcData.group)
            {
				if (clearIfFriendly)
                {
					m_Attacker.Value = null;
                }
				return TaskStatus.Success;
            } else
            {
				return TaskStatus.Failure;
            }
		}
	}
}
