/*
 * Behavior tree action that writes the shared canDespawn flag to the NPC component of the target
 * object, or of this task's own object when the target is unset.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using almost;


public class SetCanDespawn : Action
{
    public SharedGameObject m_TargetGameObject;
    public SharedBool canDespawn;

    private GameObject m_PrevTarget;
    private NPC m_Npc;

    public override void OnStart()
    {
        base.OnStart();

        var go = GetDefaultGameObject(m_TargetGameObject.Value);
        // The NPC component is looked up again only when the resolved object differs from the last
        // one.
        if (go != m_PrevTarget)
        {
            m_Npc = go.GetCachedComponent<NPC>();
            m_PrevTarget = go;
        }
    }

    public override TaskStatus OnUpdate()
    {
        m_Npc.CanDespawn = canDespawn.Value;

        return TaskStatus.Success;
    }


}
