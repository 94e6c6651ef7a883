/*
 * Behavior tree action run when a customer NPC gets merch. It may switch the customer to Stealing,
 * as decided by the SimpleBrain singleton, then passes the MerchObject to the customer's
 * OnGetMerch handler.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Input;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Items;
using Opsive.Shared.Inventory;
using Opsive.Shared.StateSystem;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using almost;

public class OnGotMerch : Action
{
    private NPCCustomer npc;

    public SharedGameObject merchObject;

    public override void OnAwake()
    {
        base.OnAwake();
        npc = gameObject.GetCachedComponent<NPCCustomer>();
    }

    public override void OnStart()
    {

    }

    public override TaskStatus OnUpdate()
    {
        if (merchObject.Value == null || npc == null)
        {
            return TaskStatus.Failure;
        }
        // SimpleBrain is asked only while the customer is not already stealing, so once set,
        // Stealing stays for later items.
        if (npc.state != NPCCustomer.State.Stealing && Singleton<SimpleBrain>.Instance.IsStealMecrh(npc, merchObject.Value))
        {
            npc.state = NPCCustomer.State.Stealing;
        }
        // The handler runs after the state may have changed, so it sees Stealing for a stolen
        // item.
        npc.OnGetMerch(merchObject.Value.GetCachedComponent<MerchObject>());
        return TaskStatus.Success;
    }
}
