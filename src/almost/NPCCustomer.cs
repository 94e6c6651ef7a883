/*
 * Drives a customer NPC's buying behaviour: reacting to samples, heading for and entering a shop,
 * closing street or shop deals, buying or stealing merch, and recording each outcome. Several
 * properties (dealResult, shop, consumable, atTheBeach, Counter) have no backing field and read
 * and write behaviour-tree variables, so the tree and this component share that state. Shop
 * arrival is driven by per-object events registered in Awake, which move the state from Roaming to
 * GoingToStore and then start the wait timer. OnBuy, OnFail, OnReject, OnTimeout and OnGetMerch
 * all end in FinishDealing, which builds a PurchaseData record, updates the per-shop purchase
 * streak, stops the timer and schedules WalkAway. OnDespawned resets the per-visit values so a
 * pooled instance starts from defaults on its next spawn.
 */
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    using UnityEngine.Events;
    using System.Collections;
    using System.Collections.Generic;
    using BehaviorDesigner.Runtime;
    using DarkTonic.MasterAudio;
    using Opsive.UltimateCharacterController.Character.Abilities;
    using Opsive.UltimateCharacterController.Character;
    using Opsive.UltimateCharacterController.Utility;
    using Opsive.UltimateCharacterController.Objects;
    using PixelCrushers.DialogueSystem;

    public class NPCCustomer : NPC
    {
        #region Declaration
        /// <summary>
        /// Found among the children in Awake; when present, ShowCustomReaction plays its action and
        /// time instead of a random reaction.
        /// </summary>
        private NPCReaction custReaction;
        public virtual CustomerData Data { get; set; }
        public NPCDoubles assignedDoubles;
        /// <summary>
        /// Stored in the tree's "dealResult" variable; any value other than None makes CanInteract
        /// refuse and makes OnTimeout do nothing.
        /// </summary>
        public DealResult dealResult
        {
            get
            {
                var result = (SharedDealResult)behaviorTree.GetVariable("dealResult");
                return result.Value;
            }
            set { behaviorTree.SetVariableValue("dealResult", value); }
        }

        /// <summary>
        /// Set only in OnNearShop when the customer commits to entering; OnNearShop and OnDespawned
        /// call LeavingShop on it.
        /// </summary>
        private Shop targetShop;
        /// <summary>
        /// Set in OnInShop on arrival; InShop, TrySell and FinishDealing all branch on whether it
        /// is null.
        /// </summary>
        public override Shop shop
        {
            get
            {
                var result = (SharedShop)behaviorTree.GetVariable("currentShop");
                return result.Value;
            }
            set { behaviorTree.SetVariableValue("currentShop", value); }
        }
        /// <summary>
        /// The getter casts GetValue(), so the tree variable must hold an InventoryItem or null.
        /// </summary>
        public InventoryItem consumable
        {
            get
            {
                return (InventoryItem)behaviorTree.GetVariable("consumable").GetValue();
            }
            set { behaviorTree.SetVariableValue("consumable", value); }
        }
        public bool atTheBeach
        {
            get
            {
                var result = (bool)behaviorTree.GetVariable("atTheBeach").GetValue();
                return result;
            }
            set
            {
                behaviorTree.SetVariableValue("atTheBeach", value);
            }
        }
        /// <summary>
        /// Also written by OnGotCounter through the same "currentCounter" variable; OnDespawned
        /// reads it to leave the counter.
        /// </summary>
        public CounterObject Counter
        {
            get
            {
                return (CounterObject)behaviorTree.GetVariable("currentCounter").GetValue();
            }
            set { behaviorTree.SetVariableValue("currentCounter", value); }
        }


        /// <summary>
        /// Seconds left before OnTimeout; TimeoutCounter counts it down and ExtendWaitTime raises
        /// it.
        /// </summary>
        public float TimeRemaining { get; set; }
        public InventoryItem LastSample { get; set; }
        public bool LikedSample { get; set; }
        public bool WantsToBuy { get; set; }
        public bool IsGoToShop { get; set; }
        public bool NearShop { get; set; }
        public bool ExtendedTime { get; set; }
        public bool ForceEnterShop { get; set; }
        /// <summary>
        /// A null shop counts as out of the shop, which is how the street-deal branches are chosen.
        /// </summary>
        public bool InShop { get { return (shop != null && !shop.notAshop); } }
        /// <summary>
        /// UseInventoryItem sends Sample to OnSampleGot and every other value to
        /// OnSelectedDealItem.
        /// </summary>
        public enum Transaction { None, Sample, Deal, Weed, Merch }
        public Transaction transaction { get; set; }
        public Deal deal { get; set; }
        public Deal wantedDeal { get; set; }
        public enum DealResult { None, Success, Failure, Timeout, Rejection, Theft }
        /// <summary>
        /// FinishDealing sets Finished unless the state is Stealing; keeping Stealing is what marks
        /// the record as stolen.
        /// </summary>
        public enum State { Roaming, Dealing, InLine, GoingToStore, AtRegister, MerchShopping, Finished, Stealing, Harrasing }
        public PurchaseData purchaseData { get; set; }
        /// <summary>
        /// Only the count is checked: any entry doubles the strain XP in OnBuy, as preferredMerch
        /// does for merch XP in OnGetMerch.
        /// </summary>
        public List<InventoryItem> preferredStrains = new();

        public List<InventoryItem> preferredMerch = new();

        public List<GameObject> attachments = new();
        #endregion
        #region runtime
        /// <summary>
        /// The handlers are registered on this gameObject, so only events sent to this customer
        /// arrive; OnDestroy must unregister the same four.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            EventHandler.RegisterEvent<Shop>(gameObject, "NearShop", OnNearShop);
            EventHandler.RegisterEvent<Shop>(gameObject, "InShop", OnInShop);
            EventHandler.RegisterEvent<CounterObject>(gameObject, "GotCounter", OnGotCounter);
            EventHandler.RegisterEvent<GameObject, IConsumable>(gameObject, "OnPromote", OnPromote);
            custReaction = GetComponentInChildren<NPCReaction>();
            InitChillTime();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<Shop>(gameObject, "NearShop", OnNearShop);
            EventHandler.UnregisterEvent<Shop>(gameObject, "InShop", OnInShop);
            EventHandler.UnregisterEvent<CounterObject>(gameObject, "GotCounter", OnGotCounter);
            EventHandler.UnregisterEvent<GameObject, IConsumable>(gameObject, "OnPromote", OnPromote);
        }
        /// <summary>
        /// An existing Data is kept; otherwise it comes from the saved payload, with a new
        /// CustomerData as the fallback, so Data is non-null afterwards.
        /// </summary>
        public void GetPayload()
        {
            if (Data == null) Data = npcData.GetPayload<CustomerData>();
            if (Data == null) Data = new CustomerData();
        }
        /// <summary>
        /// Writes Data back into npcData so GetPayload can restore it.
        /// </summary>
        public override void OnPreSave()
        {
            npcData.SetPayload<CustomerData>(Data);
        }
        /// <summary>
        /// Spawning is allowed when no doubles are assigned; otherwise the assigned doubles decide.
        /// </summary>
        public override bool CanSpawn
        {
            get
            {
                if (assignedDoubles == null || assignedDoubles.CanSpawn()) return true;
                return false;
            }
        }
        /// <summary>
        /// GetPayload must run before anything here reads Data, such as the stat updates in later
        /// callbacks.
        /// </summary>
        public override void OnSpawned(Vector3 position, NPCPool pool)
        {
            base.OnSpawned(position, pool);

            GetPayload();
            // deal and wantedDeal start as one shared empty Deal; a street reply in
            // OnSelectedDealItem replaces deal with a new object and leaves wantedDeal on the old
            // one.
            wantedDeal = deal = new Deal();
            dealResult = DealResult.None;
            // A random speed factor between 0.9 and 1.15 gives each customer a slightly different
            // walking speed.
            behaviorTree.SetVariableValue("movementSpeed", Random.Range(0.9f, 1.15f));
            EventHandler.ExecuteEvent("OnCustomerSpawned", this);
        }
        public override void OnDespawned()
        {
            base.OnDespawned();
            // Releases the shop slot taken in OnNearShop before the fields below are reset.
            if (targetShop != null) targetShop.LeavingShop(this);
            purchaseData = null;
            state = State.Roaming;
            wantedDeal = deal = new Deal();
            dealResult = DealResult.None;
            LastSample = null;
            LikedSample = false;
            WantsToBuy = false;
            NearShop = false;
            isFinished = false;
            consumable = null;
            IsInteracting = false;
            ExtendedTime = false;
            atTheBeach = false;
            IsGoToShop = false;
            CanDespawn = true;
            GoToWaypoint(null);
            behaviorTree.SetVariableValue("lookAtTarget", null);
            behaviorTree.SetVariableValue("aimTarget", null);
            behaviorTree.SetVariableValue("targetObject", null);
            if (Counter != null) Counter.OnLeaveCounter(this);
            state = State.Roaming;
        }
        public void AssignDouble(NPCDoubles doubles)
        {
            assignedDoubles = doubles;
        }
        /// <summary>
        /// The base use runs first, then the item is routed by the current transaction.
        /// </summary>
        protected override void UseInventoryItem(InventoryItem item)
        {
            base.UseInventoryItem(item);
            if (transaction == Transaction.Sample)
            {
                OnSampleGot(item);
            }
            else
            {
                OnSelectedDealItem(item);
            }
        }
        /// <summary>
        /// Random.Range with int bounds excludes the upper one, so positive reactions use action
        /// IDs 0 to 4 and negative ones 10 to 14.
        /// </summary>
        public void ShowReaction(bool positive)
        {
            int totalReactions = 5;
            int actionID = Random.Range(0, totalReactions) + (positive ? 0 : 10);
            this.m_Locomotion.GetAbility<AnimateAction>().StartAbility(actionID, 1);
        }
        /// <summary>
        /// Returns false when there is no NPCReaction child, so callers can fall back to
        /// ShowReaction.
        /// </summary>
        public bool ShowCustomReaction()
        {
            if (custReaction != null)
            {
                this.m_Locomotion.GetAbility<AnimateAction>().StartAbility(custReaction.actionID, custReaction.time);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Does nothing when there is no emotion controller or the manager has no emotion for the
        /// type.
        /// </summary>
        public void ShowEmotion(NPCEmotion.Type emotionType)
        {
            if (emotionController)
            {
                NPCEmotion emotion = NPCEmotionManager.Instance.GetEmotion(emotionType);
                if (emotion != null)
                {
                    emotionController.ShowEmotion(emotion, false);
                }
            }
        }
        /// <summary>
        /// One unit of the sample is used up whether or not it is liked. Rewards, XP and the
        /// OnSampleSuccess event happen only for the first liked sample (no LastSample yet); later
        /// liked samples only react and extend or steer the visit.
        /// </summary>
        public bool OnSampleGot(InventoryItem item)
        {
            item.Quantity -= 1;
            LikedSample = SimpleBrain.Instance.IsLikedFreeSample(this, item);
            if (LikedSample)
            {
                consumable = item;
                bool hadPreviousSample = LastSample != null;
                LastSample = item;
                // From a character with the player tag, a first liked sample may make the customer
                // want to buy. From any other character it decides instead whether to head for the
                // closest shop.
                if (character.CompareTag(playerTag))
                {
                    WantsToBuy = !hadPreviousSample && SimpleBrain.Instance.IsWantToBuy(this);
                }
                else IsGoToShop = SimpleBrain.Instance.IsGoToShop(SimpleBrain.Instance.FindClosestShop(this), this);

                if (!hadPreviousSample)
                {
                    if (!InShop || WantsToBuy)
                    {
                        // Example: a group with minShopLevel 2 gives levelXp 3. A non-player giver
                        // earns 3 through its own "EarnXP" event, and Main earns 1; a player earns
                        // all 3 through Main.
                        int levelXp = ((npcData.group as NPCGroupCustomers).minShopLevel + 1);
                        if (!character.CompareTag(playerTag))
                        {
                            Singleton<Main>.Instance.EarnXP(jawTransform.gameObject, 1);
                            EventHandler.ExecuteEvent<int>(character, "EarnXP", levelXp);
                        }
                        else Singleton<Main>.Instance.EarnXP(jawTransform.gameObject, levelXp);
                    }
                    // THC is divided with integer division and clamped to 1 through ItemLevel+1;
                    // for example, THC 23 at level 2 gives 23/5 = 4, clamped to 3.
                    int respectChange = Mathf.Clamp((item.Item as ShopItem).GetRealValue(Value.Type.THC) / 5, 1, (item.Item as ShopItem).ItemLevel + 1);
                    UpdateStat(Stat.Type.Respect, respectChange);
                    // Same pattern with a divisor of 6: THC 23 at level 2 gives 3.
                    int stoneChange = Mathf.Clamp((item.Item as ShopItem).GetRealValue(Value.Type.THC) / 6, 1, (item.Item as ShopItem).ItemLevel + 1);
                    UpdateStat(Stat.Type.Stoned, stoneChange);

                }
                if (!ShowCustomReaction()) ShowReaction(true);
                ShowEmotion(NPCEmotion.Type.Happy);
                // Out of the shop and wanting to buy starts a street deal. In the shop, a liked
                // sample adds waiting time. Otherwise a first liked sample raises promotion and
                // sends the customer toward the shop.
                if (!InShop && WantsToBuy)
                {
                    if (deal == null || !deal.isActive) deal = SimpleBrain.Instance.GetWantedDeal(this);
                    IsGoToShop = SimpleBrain.Instance.IsInterestedInShop(SimpleBrain.Instance.FindClosestShop(this), this);
                    state = State.Dealing;
                }
                else if (InShop)
                {
                    ExtendWaitTime(item);
                }
                else if (!hadPreviousSample)
                {
                    SimpleBrain.Instance.IncreasePromo(item, this);
                    GoToShop();
                }
                if (!hadPreviousSample) EventHandler.ExecuteEvent<InventoryItem, NPCCustomer>("OnSampleSuccess", item, this);
            }
            else
            {
                // isFinished makes CanInteract refuse, which ends the encounter after a disliked
                // sample.
                isFinished = true;
                ShowReaction(false);
                ShowEmotion(NPCEmotion.Type.Dissapointed);
                UpdateStat(Stat.Type.Respect, -1);
            }

            // Sent for liked and disliked samples alike.
            EventHandler.ExecuteEvent<NPC>("UpdateDialogStats", this);
            return LikedSample;
        }
        /// <summary>
        /// A promoted joint works like a liked sample from someone other than the player, out of
        /// the shop. A customer already sent is not counted again.
        /// </summary>
        private void OnPromote(GameObject promoter, IConsumable joint)
        {
            if (InShop || IsGoToShop) return;
            // IsGoToShop must be decided first, because GoToShop moves the customer only when it
            // is true.
            IsGoToShop = SimpleBrain.Instance.IsGoToShop(SimpleBrain.Instance.FindClosestShop(this), this);
            SimpleBrain.Instance.IncreasePromo(joint.Consumable, this);
            GoToShop();
        }
        /// <summary>
        /// If the customer is already near a shop, OnNearShop runs at once, so the enter decision
        /// does not wait for another NearShop event.
        /// </summary>
        public void GoToShop()
        {
            Shop closestShop = SimpleBrain.Instance.FindClosestShop(this);
            if (IsGoToShop)
            {
                state = State.GoingToStore;
                targetPosition = closestShop.transform.position;
                if (NearShop) OnNearShop(closestShop);
            }
        }

        /// <summary>
        /// Accepts when the offered stack holds at least the wanted quantity; for example, 5
        /// offered against 3 wanted gives a street deal for 3. In the shop the existing deal is
        /// changed in place and priced by the shop. On false the deal is left unchanged.
        /// </summary>
        public bool OnSelectedDealItem(InventoryItem item)
        {
            if (deal.item.Quantity <= item.Quantity)
            {
                //successfull
                if (InShop)
                {
                    //offer alternative
                    deal.OfferAlternative(item);
                    deal.optimalPrice = SimpleBrain.Instance.GetShopPrice(this, deal);
                }
                else
                {
                    deal = new Deal(item, deal.item.Quantity);
                    deal.optimalPrice = SimpleBrain.Instance.GetStreetPrice(this, deal.item);
                }
                return true;
            }
            return false;
        }


        #endregion
        #region Roaam
        /// <summary>
        /// A null shop means the customer has left the shop's range. The aim target is set only for
        /// Loyalty above 2, and is cleared when the shop is null.
        /// </summary>
        private void OnNearShop(Shop shop)
        {
            NearShop = (shop != null);
            if (Data.GetStat(Stat.Type.Loyalty).value > 2 || shop == null)
            {
                behaviorTree.SetVariableValue("aimTarget", shop ? shop.structureController.lookTarget : null);
            }
            if (shop != null && SimpleBrain.Instance.IsEnterShop(shop, this))
            {
                targetPosition = shop.structureController.enterTarget.position;
                state = State.GoingToStore;
                targetShop = shop;
                targetShop.EnteringShop(this);
            }
            else
            {
                // A refused or out-of-range shop cancels a pending GoingToStore, and any announced
                // entry is withdrawn.
                if (state == State.GoingToStore) state = State.Roaming;
                if (targetShop != null) targetShop.LeavingShop(this);
            }
        }
        private void OnInShop(Shop shop)
        {
            // Repeated InShop events for the current shop are ignored.
            if (this.shop == shop) return; //only for the first time
            // Arriving without GoingToStore counts as a failed deal.
            if (state != State.GoingToStore) { FinishDealing(false); }
            else
            {
                behaviorTree.SetVariableValue("aimTarget", null);
                this.shop = shop;
                if (SimpleBrain.Instance.IsGetMerch(this)) state = State.MerchShopping;
                // IsSteal is checked after IsGetMerch, so Stealing wins when both are true.
                if (SimpleBrain.Instance.IsSteal(this)) state = State.Stealing;
                if (shop != null && !shop.notAshop && !isFinished)
                {
                    WantsToBuy = SimpleBrain.Instance.DecideOnProduct(this);
                    // Only a plain buyer still in GoingToStore fails here when no product is
                    // chosen; merch shoppers and stealers go on to the timer.
                    if (state == State.GoingToStore && WantsToBuy == false) { OnFail(); return; }
                    // The coroutine is started by name so the StopCoroutine("TimeoutCounter")
                    // calls can stop it.
                    StartCoroutine("TimeoutCounter");
                }
                else
                {
                    StopCoroutine("TimeoutCounter");
                }
            }
        }

        private void OnGotCounter(CounterObject counter)
        {
            behaviorTree.SetVariableValue("currentCounter", counter);
        }
        #endregion
        #region Interaction
        /// <summary>
        /// A dead customer never interacts; otherwise interaction needs no result yet, no finish,
        /// and no stealing or merch shopping.
        /// </summary>
        public override bool CanInteract(GameObject character)
        {
            if (m_Locomotion.GetAbility<Die>().IsActive) return false;
            return base.CanInteract(character) && !isFinished && state != State.Stealing && dealResult == DealResult.None && state != State.MerchShopping;
        }
        public override void Interact(GameObject character)
        {
            base.Interact(character);
            // The return value of DecideOnProduct is ignored here; the call only runs when no deal
            // exists yet.
            if (!isFinished && deal == null) SimpleBrain.Instance.DecideOnProduct(this);
        }
        /// <summary>
        /// Needs the product first. Street deals use IsDeal and shop deals use IsPurchase. A
        /// missing product and a refusal both end in OnFail.
        /// </summary>
        public bool TrySell()
        {
            if (IsGotProduct())
            {
                if ((shop == null && SimpleBrain.Instance.IsDeal(this, deal)) || (shop != null && SimpleBrain.Instance.IsPurchase(this)))
                {
                    OnBuy();
                    return true;
                }
                else
                {
                    if (shop == null)
                    {
                        int probablity = SimpleBrain.Instance.GetProbability(this, deal);
                        // Example: probability 63 gives (100-63)/10 = 3 respect lost; 91 or more
                        // gives 0 and no change.
                        int respectLoss = (100 - probablity) / 10;
                        if (respectLoss > 0) UpdateStat(Stat.Type.Respect, -respectLoss);
                    }
                    OnFail();
                    return false;
                }
            }
            OnFail();
            return false;
        }
        public bool IsGotProduct()
        {
            return SimpleBrain.Instance.IsGotProduct(this);
        }

        #endregion
        #region Events
        /// <summary>
        /// Only attacks by the player change stats; a stealing customer keeps its Stoned and
        /// Respect. Scared is shown for any damage.
        /// </summary>
        protected override void OnDamage(float amount, Vector3 position, Vector3 force, GameObject attacker, Collider hitCollider)
        {
            base.OnDamage(amount, position, force, attacker, hitCollider);
            if (attacker != null && attacker.CompareTag(playerTag))
            {
                UpdateStat(Stat.Type.Loyalty, -25);
                if (state != State.Stealing)
                {
                    UpdateStat(Stat.Type.Stoned, -5);
                    UpdateStat(Stat.Type.Respect, -10);
                }
                if (InShop)
                {
                    OnReject();
                }
            }
            ShowEmotion(NPCEmotion.Type.Scared);
        }
        /// <summary>
        /// A price of 0 falls back to optimalPrice. Example: optimalPrice 40 for 3 units gives
        /// income 120 and xp ceil(120/50) = 3, or 6 with preferred strains. A non-player seller
        /// then gets ceil(1.8) = 2 and Main ceil(4.2) = 5.
        /// </summary>
        public void OnBuy()
        {		//purchase has been made
            dealResult = DealResult.Success;
            Singleton<Main>.Instance.Inventory.RemoveWeed(deal.item.Item, deal.item.Quantity);
            int curDealRate = deal.price == 0 ? deal.optimalPrice : deal.price;
            deal.price = curDealRate;
            int income = curDealRate * deal.item.Quantity;
            Singleton<Main>.Instance.EarnCash(income);
            // Loyalty rises only when the sold item is the one first wanted; a swap to a pricier
            // item raises Respect instead.
            if (deal.item.Item == deal.originalItem.Item)
            {
                //strain was the same
                int xp = Mathf.CeilToInt(income / 50f);
                if (preferredStrains.Count > 0) xp *= 2;//doubles
                if (!character.CompareTag("Player"))
                {
                    Singleton<Main>.Instance.EarnXP(jawTransform.gameObject, Mathf.CeilToInt(xp * 0.7f));
                    EventHandler.ExecuteEvent<int>(character, "EarnXP", Mathf.CeilToInt(xp * 0.3f));
                }
                else Singleton<Main>.Instance.EarnXP(jawTransform.gameObject, xp);
                UpdateStat(Stat.Type.Loyalty, 1);
            }
            else if (deal.item.Item.Price > deal.originalItem.Item.Price) UpdateStat(Stat.Type.Respect, 1); //interested more in a more expensive item
            UpdateStat(Stat.Type.Cash, income);
            // From here deal.price holds the total income, not the unit price, and that is what
            // the events and PurchaseData receive.
            deal.price = income;
            if (InShop)
            {
                EventHandler.ExecuteEvent<Deal>("OnSaleMade", deal);
                // In the shop, the interaction is cancelled and the look target cleared one second
                // after the sale.
                SchedulerBase.Schedule(1.0f, () => { EventHandler.ExecuteEvent(gameObject, "OnCancelInteract"); behaviorTree.SetVariableValue("lookAtTarget", null); });
            }
            else
            {
                ShowReaction(false);
                EventHandler.ExecuteEvent<Deal>("OnDealMade", deal);
                isFinished = true;
            }
            ShowEmotion(NPCEmotion.Type.Happy);
            FinishDealing(true);
        }

        public void OnFail()
        {
            ShowReaction(false);
            ShowEmotion(NPCEmotion.Type.Dissapointed);
            dealResult = DealResult.Failure;
            FinishDealing(false);
        }
        public void OnReject()
        {
            ShowReaction(false);
            ShowEmotion(NPCEmotion.Type.Pissed);
            dealResult = DealResult.Rejection;
            UpdateStat(Stat.Type.Respect, -2);
            // A rejection outside the shop also finishes the customer, so it cannot be dealt with
            // again.
            if (!InShop) isFinished = true;
            FinishDealing(false);
        }

        public void OnTimeout()
        {
            // Acts only while no result is set, so a timer that fires after a deal has ended
            // changes nothing.
            if (dealResult == DealResult.None) //if not finnished
            {
                ShowReaction(false);
                ShowEmotion(NPCEmotion.Type.Sad);
                dealResult = DealResult.Timeout;
                UpdateStat(Stat.Type.Respect, -1);
                // An active conversation with this customer is moved back to its first state.
                if (IsInteracting && DialogueManager.conversationController.isActive) DialogueManager.conversationController.GotoState(DialogueManager.conversationModel.FirstState); //cancel dialog
                FinishDealing(false);
            }
        }
        #endregion
        #region Merch
        /// <summary>
        /// A one-unit deal at the merch's quality. Theft sets price 0, counts a Theft stat and ends
        /// as a failure, with the record marked stolen because the state stays Stealing.
        /// </summary>
        public void OnGetMerch(MerchObject merch)
        {
            deal = new Deal(merch.Data.Item, merch.Data.Quality, 1);
            if (state == State.Stealing)
            {
                deal.price = 0;
                UpdateStat(Stat.Type.Theft, 1);
                FinishDealing(false);
                EventHandler.ExecuteEvent<NPC, Deal>("OnItemStolen", this, deal);
                EventHandler.ExecuteEvent<string>("ShowError", "Some " + npcData.group.groupType.ToString() + " is trying to steal a " + merch.Data.Item.ItemName + "!");
            }
            else
            {
                //automatically buy
                if ((merch.Data.Item as ShopItem).GetRealValue(Value.Type.THC) > 0) deal.price = SimpleBrain.Instance.GetShopPrice(this, deal);
                else deal.price = (int)((merch.Data.Item as ShopItem).SalePrice * merch.Data.quality);
                MasterAudio.PlaySound3DAtTransformAndForget("buyMerch", transform);
                Singleton<Main>.Instance.EarnCash(deal.price);
                // Example: price 450 gives 4 XP (clamped to 1 through 10), 8 with preferred merch.
                // If placedBy is set it is halved to 4, with a minimum of 1, and both Main and the
                // staff member who placed it earn 4.
                int xp = Mathf.CeilToInt((float)Mathf.Clamp(deal.price / 100, 1, 10));
                if (preferredMerch.Count > 0) xp *= 2; //double if GotANYThing they like
                if (!string.IsNullOrEmpty(merch.Data.placedBy))
                {
                    xp = (int)Mathf.Clamp(xp / 2, 1, Mathf.Infinity);
                    Singleton<Main>.Instance.EarnXP(jawTransform.gameObject, xp);
                    if (shop != null && shop.staffManager != null)
                    {
                        shop.staffManager.EarnXP(merch.Data.placedBy, xp);
                    }
                }
                else
                {
                    Singleton<Main>.Instance.EarnXP(jawTransform.gameObject, xp);

                }
                UpdateStat(Stat.Type.Cash, deal.price);
                FinishDealing(true);
                EventHandler.ExecuteEvent<NPC, Deal>("OnItemSold", this, deal);
            }
            ShowEmotion(NPCEmotion.Type.Excited);
        }
        #endregion
        #region Dialogue and Stats
        /// <summary>
        /// The wait is random between waitTime.x and waitTime.y and drops by 1 each second while
        /// above 1. A start of 5.5 ticks five times, to 0.5, then times out. ExtendWaitTime during
        /// the loop lengthens it.
        /// </summary>
        IEnumerator TimeoutCounter()
        {
            TimeRemaining = Random.Range((npcData.group as NPCGroupCustomers).waitTime.x, (npcData.group as NPCGroupCustomers).waitTime.y);
            while (TimeRemaining > 1) { TimeRemaining--; yield return new WaitForSeconds(1); }
            OnTimeout();
        }
        /// <summary>
        /// Scheduled two seconds after FinishDealing; does nothing if the interaction has already
        /// ended.
        /// </summary>
        public void WalkAway()
        {
            if (IsInteracting)
            {
                IsInteracting = false;
                EventHandler.ExecuteEvent(gameObject, "OnCancelInteract");
                behaviorTree.SetVariableValue("lookAtTarget", null);
            }
        }
        /// <summary>
        /// Requires a non-null deal. With no shop the record is keyed "Player", the same key
        /// PurchaseStreak uses. A failure resets that key's streak to 0; a success raises OnSold
        /// and increments it.
        /// </summary>
        public void FinishDealing(bool isSuccess)
        {
            if (shop != null) shop.LeavingShop(this);
            transaction = Transaction.None;
            string shopID = (base.shop != null) ? base.shop.ID : "Player";
            deal.isActive = false;
            wantedDeal = deal;
            IsGoToShop = false;
            purchaseData = new PurchaseData();
            purchaseData.deal = deal;
            purchaseData.purchaseTime = TM.Instance.Time;
            purchaseData.shopID = shopID;
            // isMerch is left at its default when the deal has no item; any non-strain item counts
            // as merch.
            if (deal.item != null && deal.item.Item != null) purchaseData.isMerch = !(deal.item.Item is StrainItem);
            if (isSuccess == false)
            {
                Data.Shop(shopID).purchaseStreak = 0;
            }
            else
            {
                EventHandler.ExecuteEvent<PurchaseData, NPCCustomer>("OnSold", purchaseData, this);
                Data.Shop(shopID).purchaseStreak++;
            }
            if (state != State.Stealing) state = State.Finished;
            // Read after the state update, so stolen is true only when the state was Stealing and
            // was kept.
            purchaseData.failed = !isSuccess;
            purchaseData.stolen = (state == State.Stealing);
            Data.AddPurchase(purchaseData);
            EventHandler.ExecuteEvent<NPC>("UpdateDialogStats", this);
            StopCoroutine("TimeoutCounter");
            Invoke("WalkAway", 2);
        }
        public int PurchaseStreak
        {
            get
            {
                string nextShopID = (base.shop != null) ? base.shop.ID : "Player";
                return Data.Shop(nextShopID).purchaseStreak;
            }
        }
        /// <summary>
        /// Example: a sample priced 12 adds 60 seconds to the remaining wait.
        /// </summary>
        private void ExtendWaitTime(InventoryItem sample)
        {
            TimeRemaining += sample.Item.Price * 5;
        }

        #endregion
        #region Misc Events
        protected override void OnDeath(Vector3 position, Vector3 force, GameObject attacker)
        {
            base.OnDeath(position, force, attacker);
            // Only a customer killed while stealing raises the shoplifter kill event.
            if (state == State.Stealing) EventHandler.ExecuteEvent<GameObject, string>("OnKilled", gameObject, "shopLifter");
        }

        protected override void OnGotContactHigh(BI item, float high)
        {
            // The high is divided by 10 and truncated; 35 adds 3 to Stoned.
            UpdateStat(Stat.Type.Stoned, (int)(high / 10));
        }
        /// <summary>
        /// A stat missing from Data is ignored. A relative change is clamped to the stat's range,
        /// but the reported change is the requested value: 8 + 5 in range 0 to 10 stores 10 and
        /// reports 5. An absolute value is stored unclamped and reports the difference.
        /// </summary>
        public void UpdateStat(Stat.Type type, int value, bool absolute = false)
        {
            var statValue = Data.GetStat(type);
            if (statValue == null) return;
            var change = value;
            if (absolute)
            {
                change = value - statValue.value;
                statValue.value = value;
            }
            else
            {
                statValue.value = (int)Mathf.Clamp(statValue.value + value, statValue.Stat.range.x, statValue.Stat.range.y);
            }
            EventHandler.ExecuteEvent<GameObject, Stat.Type, int, int>("OnStatChanged", jawTransform.gameObject, type, change, statValue.value);
        }

        #endregion
        #region Other
        public float LastChilled { get; set; }
        void InitChillTime()
        {
            // Int Random.Range gives 0 to 299, so each customer starts as if it last sat down up
            // to about five minutes earlier.
            LastChilled = Singleton<TM>.Instance.Time - Random.Range(0, 300); //5 mins
        }
        public override void SitDown(GameObject sitTarget)
        {
            base.SitDown(sitTarget);
            // Sitting down resets the chill clock to the current time.
            LastChilled = Singleton<TM>.Instance.Time;
        }
        #endregion
    }
}
