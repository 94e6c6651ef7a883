/*
 * A Behavior Designer action that picks a shop display for a staff NPC to walk to, and writes that
 * display and a reachable navmesh point into shared variables. OnStart fetches the candidate list
 * once. It prefers the displays from GetDisplaysForStaff(true), falls back to the false query, and
 * records which query it used in the empty flag. Each OnUpdate rolls against the skill value,
 * picks a display, removes it from the list and succeeds only if a nearby navmesh point can be
 * reached by a complete path. Repeated updates without a new OnStart therefore try different
 * displays until the list runs out.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Linq;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class GetDisplayStaff : Action
	{
		
		//------------------------------------------------------------------------------
		public SharedGameObject display;
		public SharedVector3 targetPosition;
        public SharedInt skill;
        public SharedBool intelligent; 

        private NPCStaff staff;
		private NavMeshAgent navMeshAgent;
		/// <summary>
		/// Holds the result of NavMesh.SamplePosition so its position can be written to
		/// targetPosition once the path check passes.
		/// </summary>
		private NavMeshHit hit;
		List<DisplayObject> displays;
		/// <summary>
		/// True when the list came from GetDisplaysForStaff(true); only then can the skill-based
		/// selection run.
		/// </summary>
		bool empty;

		//------------------------------------------------------------------------------
		public override void OnAwake()
		{
			base.OnAwake();

			navMeshAgent = gameObject.GetCachedComponent<NavMeshAgent>();
		}

		//------------------------------------------------------------------------------
		public override void OnStart()
		{
			if (staff == null)
			{
				staff = GetComponent<NPCStaff>();
			}
			
			if (staff == null || staff.shop == null)
			{
				// Leaves displays unassigned; OnUpdate repeats this same check first, so it never
				// reads the list in that case.
				return;
			}
			displays = staff.shop.DisplayManager.GetDisplaysForStaff(true);
			empty = true;
			if (displays.Count < 1)
			{
				displays = staff.shop.DisplayManager.GetDisplaysForStaff(false);
				empty = false;
			}
		}

		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			if (staff == null || staff.shop == null)
			{
				return TaskStatus.Failure;
			} 
			if (displays.Count < 1)
			{
				return TaskStatus.Failure;
			}
			// Random.Range(int, int) returns 1 to 99. With skill 5 the roll must be below 50,
			// which 49 of 99 values meet. Skill 10 or more always passes, and skill 0 never does.
			intelligent.Value = UnityEngine.Random.Range(1, 100) < skill.Value * 10;	
			DisplayObject dis;
			if (intelligent.Value && empty)
            {
				// OrderBy and then Reverse lists the displays from the most AvailableSpots to the
				// fewest. The generic Reverse<DisplayObject> is the LINQ form that returns a
				// sequence, unlike List.Reverse, which reverses in place and returns nothing.
				dis = SelectDisplay(displays.OrderBy(x => x.AvailableSpots).ToList().Reverse<DisplayObject>().ToList());
			} else
            {
				dis = displays[UnityEngine.Random.Range(0, displays.Count)];
			}
			// Removing the pick means a later OnUpdate without a new OnStart will not retry this
			// display, even when it fails the reachability test below.
			displays.Remove(dis);
			// The display is accepted only if a navmesh point lies within 1.5 units of the seek
			// position and the agent has a complete path to that point.
			if (NavMesh.SamplePosition(SeekToPosition(dis), out hit, 1.5f, NavMesh.AllAreas) && !PathBlocked(hit.position))
			{
				display.Value = dis.gameObject;
				targetPosition.Value = hit.position;
				return TaskStatus.Success;
			} else
            {
				return TaskStatus.Failure;
            }
		}
		/// <summary>
		/// Returns the first display, in the given order, whose DefaultItem is null or matches a
		/// staff inventory entry with quantity above zero. If none qualifies, it falls back to a
		/// random display.
		/// </summary>
		private DisplayObject SelectDisplay (List<DisplayObject> displays)
        {
			List<InventoryItem> items = staff.GetInventory();
			for (int i = 0; i < displays.Count; i ++)
            {
				DisplayObject dis = displays[i];
				BI bi = dis.DefaultItem;
				if (bi != null)
				{
					for (int j = 0; j < items.Count; j ++)
                    {
						if (items[j].Item == bi && items[j].quantity > 0)
                        {
							return dis;
                        }
                    }
                } else
                {
					return dis;
                }
            }
			// The list is non-empty here, because OnUpdate already failed on an empty one.
			return displays[UnityEngine.Random.Range(0, displays.Count)];
		}
		/// <summary>
		/// A wall display is approached from 0.6 units in front of it, at the agent's own height.
		/// Other displays use the nearest reachable seek target, or the display position when none
		/// are set.
		/// </summary>
		private Vector3 SeekToPosition(DisplayObject display)
        {
			if (display.Placement == MovableBase.Placement.Walls)
            {
				Vector3 position = display.transform.position + display.transform.forward * 0.6f;
				position.y = transform.position.y;
				return position;
            } else if (display.seekToTargets.Length > 0)
            {
				return ClosestTarget(display, display.seekToTargets);
            }
			return display.transform.position;
        }
		private Vector3 ClosestTarget(DisplayObject display, Transform[] targets)
		{
			// The large starting distance lets the first reachable target win. If no target is
			// reachable, the display's own position is returned.
			float distance = 9999999f;
			Vector3 finalPosition = display.transform.position;
			for (int i = 0; i < targets.Length; i ++)
			{
				float dis = Vector3.Distance(transform.position, targets[i].position);
				if (dis < distance && !PathBlocked(targets[i].position))
				{
					distance = dis;
					finalPosition = targets[i].position;
				}
			}
			return finalPosition;
		}
		/// <summary>
		/// Counts the target as blocked unless the agent computes a path whose status is
		/// PathComplete, so partial and invalid paths count as blocked.
		/// </summary>
		private bool PathBlocked(Vector3 targetPos)
		{
			NavMeshPath path = new NavMeshPath();
			if (navMeshAgent.CalculatePath(targetPos, path) && path.status == NavMeshPathStatus.PathComplete)
			{
				return false;
			}
			return true;
		}
	}
}
