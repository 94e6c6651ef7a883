/*
 * A wall switch the player interacts with to show and change the status of one light type. It
 * registers with the ShopLightManager like a light, so a change made through SetLightStatus comes
 * back through the manager's ApplyLightStatus loop and updates this switch's own visuals.
 * Interacting only fires "OnInteract" on the character, with this object as the target.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class ShopLightSwitch : BO, IActionProvider, IInteractableTarget, IInteractableMessage, IShopLight
    {
        public ShopLightManager lightManager;
        public ActionSet actionSet;

        public ShopLightData.Status status { get; set; }

        public IShopLight.Type type;

        public GameObject[] statusMesh;

        public override string ActionName { get => AbilityMessage(); }

        public string AbilityMessage()
        {
            switch(type)
            {
                case IShopLight.Type.Shop:
                    return "Shop Light Switch";
                case IShopLight.Type.Grow:
                    return "Grow Room Light Switch";
                case IShopLight.Type.Exterior:
                    return "Exterior Light Switch";
                default:
                    return "Light Switch";

            }
        }

        public bool CanInteract(GameObject character)
        {
            return lightManager != null && character != null;
        }

        public void Interact(GameObject character)
        {
            if (character != null && gameObject != null)
            {
                EventHandler.ExecuteEvent<GameObject, GameObject>(character, "OnInteract", character, gameObject);
            }
        }

        void OnEnable()
        {
            if (lightManager)
            {
                lightManager.AddLight(this);
                ApplyLightStatus();
            }
        }

        void OnDisable()
        {
            if (lightManager)
            {
                lightManager.RemoveLight(this);
            }
        }

        /// <summary>
        /// Shows only the statusMesh element whose index equals (int)status. For example, AUTO is
        /// 2, so the third mesh is active and the rest are hidden; a status beyond the array's
        /// length hides all of them.
        /// </summary>
        public void ApplyLightStatus()
        {
            if (lightManager == null)
            {
                return;
            }
            status = lightManager.GetStatus(type);
            for (int i = 0; i < statusMesh.Length; i++)
            {
                statusMesh[i].SetActive(i == (int)status);
            }
        }

        /// <summary>
        /// Does not set the status property directly; the manager updates it through
        /// ApplyLightStatus.
        /// </summary>
        public void SetLightStatus(ShopLightData.Status status)
        {
            if(lightManager != null)
            {
                lightManager.SetStatus(type, status);
            }
        }
    }
}
