/*
 * Offers a refill action for an empty consumable the player is carrying. Starting it opens the
 * inventory HUD aimed at that object, with this action's Filter as the list filter.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddConsumable")]
    public class ActionAddConsumable : ActionShowInventory
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            // All four conditions must hold: the object is an IConsumable, CanConsume is false,
            // the remaining amount is at or below zero, and the move state is Carried.
            if (bo is IConsumable && !(bo as IConsumable).CanConsume() && (bo as IConsumable).ConsumableRemaining <= 0f && bo.m_Movable.moveState == MovableBase.MoveState.Carried)
            {
                return true;
            }
            return false;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);
            Singleton<UI>.Instance.HudInventory.Show(player, category, bo.gameObject, Filter);
        }
    }
}
