/*
 * Represents a smokable item. If a character with a PlayerInventory picks it up from the world, it
 * goes straight into that inventory and the object is destroyed; otherwise the base interaction
 * runs. Between StartedConsuming and EndedConsuming, repeated Consume calls burn the item's
 * quality, which doubles as the amount left, and build up HighAmount. Each step is scaled by
 * Time.deltaTime. The high reaches the consumer as "GetHigh" events: in batches whenever it passes
 * 5, and once more for any remainder at the end. The first two child mesh renderers swap between
 * the intact and the burnt look.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class JointObject : BaseObject<ItemData>, IConsumable
    {

        public float smokeSpeed = 0.2f;
        public ParticleSystem smoke;
        /// <summary>
        /// Child MeshRenderers in GetComponentsInChildren order. EnableBurntRenderer treats index 0
        /// as the intact mesh and index 1 as the burnt one.
        /// </summary>
        MeshRenderer[] renderers;

        protected override void Awake() 
        {
            base.Awake();
            renderers = GetComponentsInChildren<MeshRenderer>();
            // Starts with the burnt mesh hidden and the intact one shown.
            EnableBurntRenderer(false);
        }

        public override string ItemName
        {
            get
            {
                // Items with an empty name show as "ROACH". Otherwise a fully used joint gets a
                // prefix: quality 0 and name "X" gives "KICKED X".
                if (string.IsNullOrEmpty(itemData.Item.ItemName)) return "ROACH";
                else return (ConsumableRemaining <= 0 ? "KICKED " : "") + itemData.Item.ItemName;
            }
        }
        public void EnableBurntRenderer(bool isEnable)
        {
            // With fewer than two renderers this does nothing, so a model without a burnt mesh
            // keeps its single look.
            if (renderers.Length > 1)
            {
                renderers[0].enabled = !isEnable;
                renderers[1].enabled = isEnable;
            }
        }

        public InventoryItem Consumable { get; set; }
        /// <summary>
        /// The amount left is stored as the item's quality, so smoking lowers the quality saved
        /// with the item. With no itemData it reads 0, which makes CanConsume false.
        /// </summary>
        public float ConsumableRemaining
        {
            get
            {
                if (itemData == null) return 0;
                return itemData.quality;
            }
            set
            {
                itemData.quality = value;
            }
        }
        public GameObject m_GameObject => gameObject;

        public bool CanConsume() => ConsumableRemaining > 0;
        public bool IsConsumed { get; set; }
        public float HighAmount { get; set; }
        public GameObject ConsumedBy { get; set; }

        public override bool CanInteract(GameObject character)
        {
            if (itemData == null || itemData.Item == null) return false;
            return base.CanInteract(character);
        }
        public override void Interact(GameObject character)
        {
            // A held joint uses the base interaction; only one lying in the world is taken into
            // the inventory.
            if (IsPickedUp) base.Interact(character);
            else
            {
                var inventory = character.GetCachedComponent<PlayerInventory>();
                if(inventory != null)
                {
                    // Detaches from any parent before the object is destroyed below, so the parent
                    // drops its reference.
                    if(parentBO != null) parentBO.OnChildDetached(this);
                    Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowHint", new HintData { instant = true, message = ColorString("#70FF8EFF", "Picked up a " + itemData.Item.ItemName + "!"), timeShown = 2 });
                    MasterAudio.PlaySound3DAtTransformAndForget("pickup", transform);
                    // Added with its current Quality, so a partly smoked joint keeps its remaining
                    // amount in the inventory.
                    inventory.ActiveInventory.Add(itemData.Item, itemData.Quality);
                    Destroy(gameObject);
                }
                else base.Interact(character);
            }
        }
        public void StartedConsuming()
        {
            // Resets the accumulated high so a new session starts from zero.
            HighAmount = 0;
            ShowSmoke(true);
            IsConsumed = true;
        }
        public void ShowSmoke(bool isShow)
        {
            if (smoke != null)
            {
                if (isShow) smoke.Play();
                else smoke.Stop();
            }
        }
        public void EndedConsuming()
        {
            IsConsumed = false;
            ShowSmoke(false);
            // Sends any leftover below the batch threshold of 5, then clears the consumer so a
            // repeated EndedConsuming sends nothing.
            if (HighAmount > 0)
                if (ConsumedBy != null) Opsive.Shared.Events.EventHandler.ExecuteEvent(ConsumedBy, "GetHigh", itemData.Item as BI, HighAmount);
            HighAmount = 0;
            ConsumedBy = null;
        }
        public void Consume(GameObject byCharacter)
        {
            if (itemData.Item != null && ConsumableRemaining > 0)
            {
                ConsumedBy = byCharacter;
                EnableBurntRenderer(true);
                // Quality burned this call: smokeSpeed 0.2 at a deltaTime of 0.02 burns 0.004.
                var normalized = Time.deltaTime * smokeSpeed;
                // High grows by THC × burned amount × 10, so THC 20 with 0.004 burned adds 0.8.
                // The cast expects the item to be a ShopItem.
                HighAmount += (itemData.Item as ShopItem).GetRealValue(Value.Type.THC) * normalized * 10;
                ConsumableRemaining -= normalized;
                
                // Batches the high: listeners get an event each time more than 5 has built up, not
                // one per call.
                if (HighAmount > 5)
                {
                    Opsive.Shared.Events.EventHandler.ExecuteEvent(ConsumedBy, "GetHigh", itemData.Item as BI, HighAmount);
                    HighAmount = 0;
                }
            }
            else
            {
                // Once the joint is empty, or has no item, the consumable slot is cleared.
                Consumable = null;
            }
        }
        public void AddItem(InventoryItem consumableItem)
        {

        }

        /// <summary>
        /// Hands the object over to physics; it expects a Rigidbody on the same GameObject.
        /// </summary>
        public void DropWithPhysics()
        {
            var rb = gameObject.GetComponent<Rigidbody>();
            rb.useGravity = true;
            rb.isKinematic = false;
        }
        public override void PickupObject()
        {
            
            base.PickupObject();
            // Detaches after the base pickup so the parent no longer lists this object.
            if (parentBO != null) parentBO.OnChildDetached(this);
        }
        string ColorString(string color, string price) => "<color=" + color + ">" + price + "</color>";
    }

}
