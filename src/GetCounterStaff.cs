/*
 * Behavior tree action that assigns the staff NPC to a shop counter. It keeps the counter already
 * in the shared variable if this staff owns it. Otherwise it scans the shop's counters, takes one
 * this staff already owns, or claims the nearest free one, and writes its game object to
 * targetObject. With no counter available, it points targetObject at the shop's staff target and
 * fails.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using almost;

public class GetCounterStaff : Action
{
    public SharedCounter counter;
    public SharedGameObject targetObject;

    private NPCStaff staff;




    public override void OnStart()
    {
        if (staff == null)
        {
            staff = GetComponent<NPCStaff>();
        }
    }

    public override TaskStatus OnUpdate()
    {
        if(staff == null || staff.shop == null || staff.shop.DisplayManager == null)
        {
            return TaskStatus.Failure;
        }

        // Fast path: the remembered counter is still held by this staff, so no search or new claim
        // is needed.
        if (counter.Value != null && counter.Value.currentStaff == staff)
        {
            targetObject.Value = counter.Value.gameObject;
            return TaskStatus.Success;
        }

        List<CounterObject> counters = staff.shop.DisplayManager.ExistingCounters;
        float minDistance = float.PositiveInfinity;
        CounterObject target = null;
        for (int i = 0; i < counters.Count; i++)
        {
            // Counters owned by other staff are skipped.
            if(counters[i].currentStaff == null || counters[i].currentStaff == staff)
            {
                // A counter this staff already owns wins at once, before any distance comparison,
                // and is claimed again.
                if (counters[i].currentStaff == staff)
                {
                    counter.Value = counters[i];
                    targetObject.Value = counters[i].gameObject;
                    counters[i].ClaimCounterStaff(staff);
                    return TaskStatus.Success;
                }

                // Squared distance keeps the same ordering as real distance without a square root.
                float distance = (transform.position - counters[i].transform.position).sqrMagnitude;
                if(distance < minDistance)
                {
                    minDistance = distance;
                    target = counters[i];
                }
            }
        }
        if(target != null)
        {
            counter.Value = target;
            targetObject.Value = target.gameObject;
            target.ClaimCounterStaff(staff);
            return TaskStatus.Success;
        }
        // The staff target is still written, so targetObject holds a destination even when the
        // task fails.
        targetObject.Value = staff.shop.structureController.staffTarget.gameObject;
        return TaskStatus.Failure;
    }
}
