/*
 * Behavior tree action where a staff NPC treats the plant in targetPlant. It interacts with the
 * plant and its pot, then checks the active infections in a fixed order: mites, the second mite
 * type, then mold. For the first match, it adds the first inventory supplement that cures that
 * infection. It then releases both interactions, clears the target and lowers Stoned by one. A
 * missing staff, plant, WeedObject or pot makes the task fail.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Items;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using almost;

public class CurePlants : Action
{
    public SharedGameObject targetPlant;

    private NPCStaff staff;

    private void InitStaff()
    {
        if (staff == null)
        {
            staff = gameObject.GetCachedComponent<NPCStaff>();
        }
    }

    public override void OnStart()
    {
        InitStaff();
    }

    public override TaskStatus OnUpdate()
    {
        if (staff == null || targetPlant.Value == null)
        {
            return TaskStatus.Failure;
        }
        WeedObject weedObject = targetPlant.Value.GetCachedComponent<WeedObject>();

        if(weedObject != null && weedObject.Pot != null )
        {
            // The staff object is passed to Interact before the supplement is applied and replaced
            // by null afterwards, all within one update.
            weedObject.Interact(gameObject);
            weedObject.Pot.Interact(gameObject);

            // Because of the else-if chain, only one infection is treated per run; a plant with
            // both mites and mold gets only the mite cure.
            if (weedObject.activeInfections.ContainsKey(weedObject.miteValue.type))
            {
                // Matches stacks with quantity above zero whose supplement has a positive
                // CureMites value; the first match in inventory order is used.
                var supplements = staff.Inventory.Inventory.FindAll(x => x.Quantity > 0 && x.Item is SupplementItem && (x.Item as SupplementItem).GetRealValue(Value.Type.CureMites) > 0);
                if(supplements != null && supplements.Count > 0)
                {
                    weedObject.Pot.AddSupplement(supplements[0], 0f);
                }
            }
            else if (weedObject.activeInfections.ContainsKey(weedObject.miteValue2.type))
            {
                var supplements = staff.Inventory.Inventory.FindAll(x => x.Quantity > 0 && x.Item is SupplementItem && (x.Item as SupplementItem).GetRealValue(Value.Type.CureMites2) > 0);
                if (supplements != null && supplements.Count > 0)
                {
                    weedObject.Pot.AddSupplement(supplements[0], 0f);
                }
            }
            else if (weedObject.activeInfections.ContainsKey(weedObject.moldValue.type))
            {
                var supplements = staff.Inventory.Inventory.FindAll(x => x.Quantity > 0 && x.Item is SupplementItem && (x.Item as SupplementItem).GetRealValue(Value.Type.CureMold) > 0);
                if (supplements != null && supplements.Count > 0)
                {
                    weedObject.Pot.AddSupplement(supplements[0], 0f);
                }
            }


            weedObject.Interact(null);
            weedObject.Pot.Interact(null);
            // Clearing the target means the next run needs a freshly chosen plant.
            targetPlant.Value = null;
            // Stoned drops by 1 for each handled plant, even when no infection matched or no
            // supplement was found.
            staff.UpdateStat(Stat.Type.Stoned, -1, false, true);
            return TaskStatus.Success;
        }
        // The target is cleared on failure as well, so the same unusable object is not picked up
        // again.
        targetPlant.Value = null;
        return TaskStatus.Failure;

    }
}
