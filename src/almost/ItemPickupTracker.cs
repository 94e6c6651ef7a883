/*
 * Keeps a world pickup from coming back once taken. The object's PickupObject and
 * PickupCarryObject events save a PICKUP flag under its name and rebuild its BO data for the
 * carrying character's current shop. On OnGameReady, a saved flag deactivates the object. The
 * component removes itself after the first pickup.
 */
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
namespace almost
{
    public class ItemPickupTracker : MonoBehaviour
    {
        public BI item;
        /// <summary>
        /// Keyed by GameObject name, so two pickups with the same name share one flag.
        /// </summary>
        string ObjectID => name;
        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent(gameObject, "PickupObject", PickupObject);
            EventHandler.RegisterEvent(gameObject, "PickupCarryObject", PickupObject);
            EventHandler.RegisterEvent("OnGameReady", OnLoaded);
        }

        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent(gameObject, "PickupObject", PickupObject);
            EventHandler.UnregisterEvent(gameObject, "PickupCarryObject", PickupObject);
            EventHandler.UnregisterEvent("OnGameReady", OnLoaded);
        }

        private void Awake()
        {
            if (item != null)
            {
                // Overrides the BO item only when an item is set on this component.
                GetComponent<BO>().itemData.Item = item;
            }
        }

        void OnLoaded()
        {
            if (ASS.Load("PICKUP", ObjectID, false))
            {
                // The object is deactivated rather than destroyed, and OnDisable then drops its
                // event subscriptions.
                gameObject.SetActive(false);
            }
        }


        void PickupObject()
        {
            ASS.Save("PICKUP", ObjectID, true);
            BO bo = gameObject.GetComponent<BO>();
            if(bo != null)
            {
                // The cast gives null when m_Movable is not a MovableBase, and then Init is
                // skipped.
                MovableBase mo = bo.m_Movable as MovableBase;
                if(mo != null && mo.m_Character != null)
                {
                   var shopTrack = mo.m_Character.GetCachedComponent<ShopTracker>();
                    // The new entry has quantity 1 and keeps the quality the BO already had; the
                    // shop is null if the character has no ShopTracker.
                    bo.Init(shopTrack != null? shopTrack.currentShop:null, new InventoryItem { Item = item, SimpleQuality = bo.itemData.Quality, quantity = 1 }, null);
                }
            }

             
            // Destroying only this component unsubscribes it, so later pickups of the same object
            // neither save nor rebuild again.
            Destroy(this);
        }
    }
}
