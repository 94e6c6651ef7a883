/*
 * Lets a carried bong be packed with weed and then smoked, turning smoke time into "GetHigh"
 * events for the smoker. A "UseInventoryItem" event on this object calls AddItem, which takes
 * weedRequired grams from the player inventory or from the item passed in. With a character
 * present, AddItem plays the EquipAndUse animation, and FinishedPacking sets finishedPacking after
 * a short delay; without one, packing completes at once. A consumer checks CanConsume, then calls
 * StartedConsuming, Consume every frame and EndedConsuming. Placement stays blocked from packing
 * until the bong is emptied.
 */
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    public class BongObject : MerchObject, IConsumable
    {
        /// <summary>
        /// Item handed to the EquipAndUse ability so the character plays the packing animation.
        /// </summary>
        public Opsive.UltimateCharacterController.Inventory.ItemType nugItem;
        /// <summary>
        /// Filled in lazily by the first AnimateWeedSelection call, then reused.
        /// </summary>
        private EquipAndUse equipAndUseItem;
        public ParticleSystem smoke;
        public GameObject nug;
        public string customSmokeSound;
        public Opsive.UltimateCharacterController.Objects.CharacterAssist.AbilityIKTarget ikTarget;

        /// <summary>
        /// Multiplies the frame time in Consume, which speeds up both high gain and weed use.
        /// </summary>
        public float smokeSpeed = 1;

        /// <summary>
        /// Pending event that completes packing; AddItem cancels it so an earlier packing can't
        /// finish over a new one.
        /// </summary>
        private Opsive.Shared.Game.ScheduledEventBase m_Event;
        private DarkTonic.MasterAudio.PlaySoundResult customSound;

        private float fillLevel = 0.1f;

        // IConsumable
        public InventoryItem Consumable { get; set; }

        /// <summary>
        /// Starts at weedRequired grams, and Consume lowers it by the scaled frame time, so one
        /// gram lasts one second at smokeSpeed 1.
        /// </summary>
        public float ConsumableRemaining { get; set; }

        public bool IsConsumed { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            Opsive.Shared.Events.EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", AddItem);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Opsive.Shared.Events.EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", AddItem);
        }

        public bool finishedPacking { get; set; }

        /// <summary>
        /// Grams one packing needs: the item's Yield value, or 1 when no item data is assigned.
        /// </summary>
        public int weedRequired
        {
            get
            {
                if (itemData != null && itemData.Item != null)
                {
                    return (itemData.Item as ShopItem).GetRealValue(Value.Type.Yield);
                }
                return 1;
            }
        }

        /// <summary>
        /// Starts hidden, unpacked and not smoking; the nug only appears once packing finishes.
        /// </summary>
        private void Start()
        {
            finishedPacking = false;
            if (nug != null)
            {
                nug.SetActive(false);
            }
            smoke.Stop();
        }

        public override void PickupObject()
        {
            GameObjectExtensions.GetCachedComponent<MovableCarry>(gameObject).BlockPlacement = false;
            base.PickupObject();
        }

        /// <summary>
        /// Packing fails with a hint when the offered quantity is below weedRequired. Otherwise
        /// Consumable gets a copy holding exactly weedRequired grams, with the item and quality of
        /// the offered stack.
        /// </summary>
        public void AddItem(InventoryItem consumableItem)
        {
            finishedPacking = false;
            if (m_Event != null)
            {
                Opsive.Shared.Game.SchedulerBase.Cancel(m_Event);
            }
            if (consumableItem.Quantity >= weedRequired)
            {
                // set consumable
                Consumable = new InventoryItem { Item = consumableItem.Item, SimpleQuality = consumableItem.SimpleQuality, Quantity = weedRequired };

                if (character)
                {
                    var inventory = GameObjectExtensions.GetCachedComponent<PlayerInventory>(character);

                    // With a PlayerInventory the grams come out of its active inventory. Without
                    // one, the passed item's quantity is lowered directly.
                    if (inventory != null)
                    {
                        inventory.ActiveInventory.RemoveWeed(Consumable.Item, weedRequired);
                    }
                    else
                    {
                        consumableItem.Quantity -= weedRequired;
                    }
                }
                else
                {
                    consumableItem.Quantity -= weedRequired;
                }

                ConsumableRemaining = weedRequired;
                (m_Movable as MovableCarry).BlockPlacement = true;

                // Only a character triggers the animation; other callers get a bong that is packed
                // at once.
                if (character)
                {
                    AnimateWeedSelection();
                }
                else
                {
                    finishedPacking = true;
                }
            }
            else
            {
                Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowHint", new HintData { message = "You neeed " + weedRequired + "g. of weed to pack this bong!" });
            }
        }

        /// <summary>
        /// Packs at once without checking quantity, with no character inventory and no animation,
        /// so the bong is ready as soon as the call returns.
        /// </summary>
        public void AddItemInstant(InventoryItem consumableItem)
        {
            // set consumable
            Consumable = new InventoryItem { Item = consumableItem.Item, SimpleQuality = consumableItem.SimpleQuality, Quantity = weedRequired };
            consumableItem.Quantity -= weedRequired;
            ConsumableRemaining = weedRequired;
            (m_Movable as MovableCarry).BlockPlacement = true;
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("packWeed", transform, 1, null, 0f, null, null);
            finishedPacking = true;
        }

        /// <summary>
        /// Placement stays blocked while the animation runs. The "UnequipUsedItem" handler is
        /// registered before StartAbility, so the end of the ability calls FinishedPacking.
        /// </summary>
        private void AnimateWeedSelection()
        {
            GameObjectExtensions.GetCachedComponent<MovableCarry>(gameObject).BlockPlacement = true;
            if (equipAndUseItem == null)
            {
                equipAndUseItem = GameObjectExtensions.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>(character).GetAbility<EquipAndUse>();
            }
            if (equipAndUseItem == null)
            {
                Debug.LogError("BongObject equip and use ability not found");
            }
            Opsive.Shared.Events.EventHandler.RegisterEvent(character, "UnequipUsedItem", FinishedPacking);
            equipAndUseItem.StartAbility(nugItem);
        }

        /// <summary>
        /// Unregisters at once so the next animation's unequip does not run this again. The nug
        /// appears after 0.3 s; after 1 s packing is marked done and placement is unblocked.
        /// </summary>
        private void FinishedPacking()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent(character, "UnequipUsedItem", FinishedPacking);
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("packWeed", transform, 1, null, 0f, null, null);
            Opsive.Shared.Game.SchedulerBase.Schedule(0.3f, () =>
           {
               if (nug != null)
               {
                   nug.SetActive(true);
               }
           });
            m_Event = Opsive.Shared.Game.SchedulerBase.Schedule(1.0f, () =>
            {
                finishedPacking = true;
                GameObjectExtensions.GetCachedComponent<MovableCarry>(gameObject).BlockPlacement = false;
            });
        }

        /// <summary>
        /// Smoking needs all of these: the bong is held, no display target is selected, weed is
        /// loaded with grams left, and packing has finished.
        /// </summary>
        public bool CanConsume()
        {
            return IsPickedUp && (m_Movable as MovableCarry).targetDisplay == null && Consumable != null && ConsumableRemaining > 0 && finishedPacking;
        }

        public float HighAmount
        {
            get; set;
        }

        public GameObject ConsumedBy
        {
            get; set;
        }

        /// <summary>
        /// HighAmount is reset so a new session starts with no leftover high.
        /// </summary>
        public void StartedConsuming()
        {
            IsConsumed = true;
            HighAmount = 0;
            if (!string.IsNullOrEmpty(customSmokeSound))
            {
                customSound = DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransform(customSmokeSound, transform, 1f, null, 0f, null, null, false, false);
            }
        }

        /// <summary>
        /// An empty bong hides its nug and needs packing again. Any high gathered since the last
        /// event is sent to the consumer before the session's values are cleared and the custom
        /// sound stops.
        /// </summary>
        public void EndedConsuming()
        {
            if (ConsumableRemaining <= 0)
            {
                if (nug != null)
                {
                    nug.SetActive(false);
                }
                finishedPacking = false;
                (m_Movable as MovableCarry).BlockPlacement = false;
            }
            IsConsumed = false;

            if (ConsumedBy != null && Consumable != null && HighAmount > 0 && ConsumedBy != null)
            {
                Opsive.Shared.Events.EventHandler.ExecuteEvent<BI, float>(ConsumedBy, "GetHigh", Consumable.Item, HighAmount);
            }
            if (customSound != null && customSound.ActingVariation != null)
            {
                customSound.ActingVariation.Stop(false, false);
            }
            HighAmount = 0;
            ConsumedBy = null;
        }

        public void ShowSmoke(bool isShow)
        {
            if (isShow)
            {
                smoke.Play();
            }
            else
            {
                if (smoke != null)
                {
                    smoke.Stop();
                }
            }
        }

        /// <summary>
        /// Each frame adds THC × quality × scaled delta × 5 to HighAmount and sends it once it
        /// passes 1. Example: THC 2, quality 1, 0.02 s frames at speed 1 add 0.2 per frame, so
        /// after six frames 1.2 is sent and reset; 3 grams last 150 frames.
        /// </summary>
        public void Consume(GameObject byCharacter)
        {
            ConsumedBy = byCharacter;
            this.character = byCharacter;
            if (Consumable != null && ConsumableRemaining > 0)
            {
                float deltaTime = Time.deltaTime * smokeSpeed;
                HighAmount += (Consumable.Item as ShopItem).GetRealValue(Value.Type.THC) * Consumable.quality * deltaTime * 5;
                if (HighAmount > 1)
                {
                    Opsive.Shared.Events.EventHandler.ExecuteEvent<BI, float>(ConsumedBy, "GetHigh", Consumable.Item, HighAmount);
                    HighAmount = 0;
                }

                ConsumableRemaining -= deltaTime;
            }
            else
            {
                // out of consumable
                if (nug != null)
                {
                    nug.SetActive(false);
                }

                if (ConsumedBy != null && Consumable != null)
                {
                    Opsive.Shared.Events.EventHandler.ExecuteEvent<BI, float>(ConsumedBy, "GetHigh", Consumable.Item, HighAmount);
                }
                Consumable = null;
            }
        }

        public override string AbilityMessage()
        {
            return ItemName;
        }

        /// <summary>
        /// The custom sound stops here. Unsmoked grams go back to the character's inventory,
        /// truncated to whole grams (2.7 returns 2), except for the one item ID excluded below.
        /// </summary>
        protected override void OnDestroy()
        {
            if (customSound != null && customSound.ActingVariation != null)
            {
                customSound.ActingVariation.Stop(false, false);
            }
            if (character != null && Consumable != null && Consumable.Item != null && ConsumableRemaining > 0)
            {
                var inventory = GameObjectExtensions.GetCachedComponent<PlayerInventory>(character);
                if (inventory != null && Consumable.Item.ID != "Sativa 4")
                {
                    inventory.ActiveInventory.AddWeed(Consumable.Item, Consumable.quality, (int)ConsumableRemaining);
                }
            }
            base.OnDestroy();
        }
    }
}
