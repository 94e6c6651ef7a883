/*
 * Sets up trash that can be carried and picked up. At Start it rolls a quality within
 * qualityRange, initializes the BO component with the item, puts back the position and rotation
 * saved before Init, and drops the object with physics if it has a MovableCarry. A
 * "PickupCarryObject" event sent to this object shows a hint and plays a sound.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;

namespace almost
{
    public class TrashItemPickup : MonoBehaviour
    {
        public InventoryItem item;
        public Vector2 qualityRange;
        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent(gameObject, "PickupCarryObject", PickupObject);
        }
        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent(gameObject, "PickupCarryObject", PickupObject);
        }

        private void Start()
        {
            var pos = transform.position;
            var rot = transform.rotation;
            // Float Random.Range can return either end of the range.
            item.quality = Random.Range(qualityRange.x, qualityRange.y);
            var bo = GetComponent<BO>();
            bo.Init(null, item, transform.parent);
            bo.transform.position = pos;
            bo.transform.rotation = rot;
            var mo = bo.gameObject.GetComponent<MovableCarry>();
            if(mo != null)
            {
                mo.DropWithPhysics(false);
                // The drop is followed by a CancelPhysics(1) call.
                mo.CancelPhysics(1);
            }
        }

        private void PickupObject()
        {
            // Disabling the component runs OnDisable, which unregisters the handler, so the hint
            // fires once.
            enabled = false;
            EventHandler.ExecuteEvent("ShowHint", new HintData()
            {
                instant = true,
                message = ColorString("#70FF8EFF", "Picked up " + item.Item.ItemName + "!"),
                timeShown = 2f
            });
            MasterAudio.PlaySoundAndForget("alert");
        }
        string ColorString(string color, string price)
        {
            return "<color=" + color + ">" + price + "</color>";
        }
    }

}
