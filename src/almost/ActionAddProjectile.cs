/*
 * Offers reloading for a reloadable shootable object when its weapon is missing or not in use.
 * Starting it opens the inventory HUD for that object with this action's Filter.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddProjectile")]
    public class ActionAddProjectile : ActionShowInventory
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (bo is ShootableObject && (bo as ShootableObject).isReloadable)
            {
                // A missing weapon counts as free, so the action is still offered.
                if ((bo as ShootableObject).weapon == null || !(bo as ShootableObject).weapon.IsItemInUse())
                {
                    return true;
                }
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
