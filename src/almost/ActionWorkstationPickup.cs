/*
 * Interaction asset that collects finished products from the production objects attached to a deco
 * object. IsAvailable caches the deco and succeeds only when the deco is not picked up and at
 * least one attached ProductionObject has a finished product. StartAction reuses that cached deco,
 * so it expects IsAvailable to have run for the same target.
 */
using almost;
using DG.Tweening;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using System;
using System.Linq;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AutoWorkstationPickup")]
    public class ActionWorkstationPickup : ActionShowInventory
    {
        DecoObject deco;
        public override string actionMessage
        {
            get
            {
                return "Pickup Product";
            }
        }

        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (bo == null || bo.IsPickedUp)
            {
                return false;
            }

            deco = bo as DecoObject;
            if (deco == null || deco.attachedObjects.Count < 1)
            {
                return false;
            }

            foreach (BO attachedObject in deco.attachedObjects)
            {
                ProductionObject prod = attachedObject as ProductionObject;
                if(prod != null && prod.FinishedProductCount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            foreach (BO attachedObject in deco.attachedObjects)
            {
                ProductionObject prod = attachedObject as ProductionObject;
                if (prod != null)
                {
                    // Called on every attached production object, including ones whose finished
                    // count is zero.
                    prod.PickupProduct();
                }
            }
        }
    }
}
