/*
 * Behavior tree action where a customer picks its next display from a shared list, either nearest
 * by weighted distance or at random. The pick is removed from the list so it is not chosen again.
 * The display object and a reachable spot to stand at are stored in shared variables. When nothing
 * is picked, the task fails and sets gotDisplays to false, or to true when opposite is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine.AI;
using Opsive.Shared.Game;
using almost;

public class SelectDisplay : Action
{
    public SharedDisplayList displays;
    public SharedGameObject targetDisplay;
    public SharedVector3 targetPos;
    public SharedBool gotDisplays;
    public bool opposite=false;
    public bool random = false;

    private NavMeshAgent navMeshAgent;
    private NavMeshHit hit;

    public override void OnAwake()
    {
        base.OnAwake();
        navMeshAgent = gameObject.GetCachedComponent<NavMeshAgent>();
    }

    public override TaskStatus OnUpdate()
    {
        if(!random)
        {
            targetDisplay.SetValue(FindClosest());
        }
        else
        {
            targetDisplay.SetValue(FindRandom());
        }

        if (targetDisplay.Value == null)
        {
            if (opposite)
            {
                // opposite inverts the flag written when no display is left.
                gotDisplays.SetValue(true);
            }
            else
            {
                gotDisplays.SetValue(false);
            }
            return TaskStatus.Failure;
        }
        return TaskStatus.Success;
    }


    /// <summary>
    /// Wall displays use a point 0.6 units in front of them; other displays use their closest
    /// reachable seek target, or their own position when they have none.
    /// </summary>
    private Vector3 SeekToPosition(DisplayObject display)
    {
        if(display.Placement == MovableBase.Placement.Walls)
        {
            Vector3 seekTarget = display.transform.position + display.transform.forward * 0.6f;
            // The NPC's own height is kept so the point lies on its walking level.
            seekTarget.y = transform.position.y;
            return seekTarget;
        }
        if (display.seekToTargets.Length != 0)
        {
            return ClosestTarget(display, display.seekToTargets);
        }
        return display.transform.position;
    }

    private Vector3 ClosestTarget(DisplayObject display, Transform[] targets)
    {
        // A target replaces the best only if it is nearer and has a complete path; if none
        // qualifies, the display position is returned. Distance is measured to the raw target, but
        // the path is checked to the sampled point.
        float minDistance = 9999999f;
        Vector3 target = display.transform.position;
        for(int i = 0; i < targets.Length; i++)
        {
            float distance = Vector3.Distance(transform.position, targets[i].position);
            if(distance < minDistance)
            {
                // Sampling and path checks run only for candidates nearer than the current best.
                Vector3 sampledTarget = SampledPos(targets[i].position);
                if (!PathBlocked(sampledTarget))
                {
                    minDistance = distance;
                    target = sampledTarget;
                }
            }
        }
        return target;
    }


    private Vector3 SampledPos(Vector3 position)
    {
        // Snaps to the navmesh within 1.5 units; otherwise the unchanged position is returned.
        if (NavMesh.SamplePosition(position, out hit, 1.5f, NavMesh.AllAreas))
        {
            return hit.position;
        }
        return position;
    }

    private bool PathBlocked(Vector3 targetPos)
    {
        NavMeshPath path = new NavMeshPath();
        // A failed or partial path counts as blocked.
        if(!navMeshAgent.CalculatePath(targetPos, path ) || path.status != NavMeshPathStatus.PathComplete)
        {
            return true;
        }
        return false;
    }


    private GameObject FindClosest()
    {
        float minDistance = 9999999f;
        DisplayObject display = null;
        List<DisplayObject> existingDisplays = displays.Value;
        for (int i = 0; i < existingDisplays.Count; i++)
        {
            DisplayObject d = existingDisplays[i];
            if(d == null)
            {
                continue;
            }
            Vector3 position = d.transform.position;
            position.y = transform.position.y;
            // Distance shrinks by the BoostSales percentage: 10 units with BoostSales 20 gives 8,
            // so boosted displays win ties against nearer plain ones. Height difference is
            // ignored.
            float distance = Vector3.Distance(transform.position, position) * (1f - d.Data.GetItem<ShopItem>().GetRealValue(Value.Type.BoostSales) * 0.01f);
            if (distance < minDistance)
            {
                display = d;
                minDistance = distance;
            }
        }
        if(display != null)
        {
            // Removing the pick from the shared list keeps later runs from choosing it again.
            displays.Value.Remove(display);
        }
        else
        {
            return null;
        }

        targetPos.SetValue(SeekToPosition(display));
        return display.gameObject;
    }


    private GameObject FindRandom()
    {
        // Integer Random.Range excludes its upper bound, so the index stays within [0, Count); an
        // empty list gives null.
        DisplayObject display = displays.Value.Count > 0 ? displays.Value[Random.Range(0, displays.Value.Count)] : null;
        if (display != null)
        {
            displays.Value.Remove(display);
        }
        else
        {
            return null;
        }
        targetPos.SetValue(SeekToPosition(display));
        return display.gameObject;
    }
}
