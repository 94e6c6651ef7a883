/*
 * Behavior tree action that passes the shared movement type index to the NPC's SetMovementType,
 * failing when the object has no NPC component.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using almost;

public class SetMovementType : Action
{
    public SharedInt movementTypeIndex;
    private NPC npc;

    public override void OnAwake()
    {
        base.OnAwake();
        npc = gameObject.GetComponent<NPC>();
    }

    public override TaskStatus OnUpdate()
    {
        if(npc != null)
        {
            npc.SetMovementType(movementTypeIndex.Value);
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
