/*
 * Behavior tree action that asks SimpleBrain which merch the customer should buy from the target
 * display, claims it with ClaimDibs and stores it in targetPickup.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using almost;

public class SelectMerch : Action
{
    public SharedGameObject targetDisplay;

    public SharedGameObject targetPickup;

    private NPC npc;

    private DisplayObject display;

    private MerchObject merchToBuy;


    public override void OnStart()
    {
        if (npc == null)
        {
            npc = gameObject.GetComponent<NPC>();
        }
        if (targetDisplay.Value != null)
        {
            display = targetDisplay.Value.GetComponent<DisplayObject>();
        }
        // The choice is reset each start so the last run's merch is not reused.
        merchToBuy = null;
    }
    public override TaskStatus OnUpdate()
    {
        if (display != null)
        {
            DecideWhatToBuy();
        }

        // Success depends only on targetPickup, which this task writes only when a merch was
        // chosen.
        if (targetPickup.Value == null)
        {
            return TaskStatus.Failure;
        }
        return TaskStatus.Success;
    }


    private void DecideWhatToBuy()
    {
        merchToBuy = Singleton<SimpleBrain>.Instance.ChooseMerch(npc as NPCCustomer, display);
        if (merchToBuy != null)
        {
            merchToBuy.ClaimDibs();
            targetPickup.Value = merchToBuy.gameObject;
        }
    }
}
