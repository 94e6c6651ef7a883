/*
 * Represents sellable merch placed on a display. It falls back to physics when placed without a
 * display or without a manager, can be reserved for a short time, and is priced from the shop
 * item's sale price scaled by quality.
 */
using Opsive.Shared.Game;
using UnityEngine;
namespace almost
{
    public class MerchObject : PlacableBaseObject<SpotData>
    {
        public DisplayObject Display => parentBO as DisplayObject;
        public bool IsClaimed;



        public override void OnDisplayMissing()
        {
            base.OnDisplayMissing();
            var carry = gameObject.GetCachedComponent<MovableCarry>();
            // Drops only when there is no parent either, so merch attached to another object stays
            // where it is.
            if (carry && parentBO == null) carry.DropWithPhysics(true);
        }
        public override void OnManagerMissing()
        {
            base.OnManagerMissing();
            var carry = gameObject.GetCachedComponent<MovableCarry>();
            if (carry) carry.DropWithPhysics(true); 
            Debug.Log(name + " is missing a manager");
        }

        public void ClaimDibs()
        {
            IsClaimed = true;
            // Releases the reservation after a delay of 10 unless the object was picked up by
            // then.
            Opsive.Shared.Game.SchedulerBase.Schedule(10, ()=>
            {
                if(!IsPickedUp) IsClaimed = false;
            });
            
        }


        public virtual int Price
        {
            get
            {
                // Rounded up: a sale price of 10 at quality 0.55 gives 5.5, charged as 6.
                return Mathf.CeilToInt(Data.GetItem<ShopItem>().SalePrice * Data.quality);
            }
        }
    }
}
