/*
 * A shop counter serving one customer and one staff member at a time. A customer claims it with
 * OnUseCounter, which takes them out of the shop line and adds the counter's wait time to their
 * timer once. OnLeaveCounter frees the counter after a delay and tells the shop. The closed state
 * lives in the saved data; closing rejects the current customer and releases the staff member.
 */
using UnityEngine;

namespace almost
{
    public class CounterObject : DisplayObject
    {
        public NPCCustomer currentCustomer;
        public NPCStaff currentStaff;
        public GameObject staffSpot;
        public bool blockInteracting;
        public override bool CanPlaceAttachment => true;

        /// <summary>
        /// Adds a "[CLOSED]" tag to the base name while the counter is inactive.
        /// </summary>
        public override string ItemName => base.ItemName + (!IsClosed ? "" : ColorString("#EC7F5FFF", "  [CLOSED]"));

        public override string OptionsMessage
        {
            get
            {
                if (OptionsMode)
                {
                    return "Back to basics";
                }
                return "Counter Options";
            }
        }

        /// <summary>
        /// While blockInteracting is set, nobody can interact. Otherwise any character may use a
        /// counter on the ground, but only its carrier may use a held one.
        /// </summary>
        public override bool CanInteract(GameObject character)
        {
            if (blockInteracting)
            {
                return false;
            }
            if (!IsPickedUp || this.character == character)
            {
                return true;
            }
            return false;
        }

        public bool IsAvailable
        {
            get
            {
                return !IsPickedUp && !currentCustomer;
            }
        }

        /// <summary>
        /// An inverted view of Data.isCounterActive, so a true value here means the counter is
        /// inactive.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return !Data.isCounterActive;
            }
            set
            {
                Data.isCounterActive = !value;
            }
        }

        /// <summary>
        /// Fails only when another customer holds the counter; the same customer calling again
        /// succeeds. ExtendedTime ensures the WaitTime bonus is added once per customer, even
        /// across counters.
        /// </summary>
        public bool OnUseCounter(NPCCustomer customer)
        {
            if (currentCustomer != null && currentCustomer != customer)
            {
                return false;
            }
            currentCustomer = customer;

            // extend customer timer if necessary
            if (!customer.ExtendedTime)
            {
                customer.TimeRemaining += (itemData.Item as ShopItem).GetRealValue(Value.Type.WaitTime);
                customer.ExtendedTime = true;
            }

            // remove from the queue
            if (Manager != null)
            {
                if (Manager.shop != null)
                {
                    Manager.shop.LeaveLine(customer);
                }
            }
            return true;
        }

        /// <summary>
        /// The 2-second delay keeps the counter occupied for a moment before the shop can send the
        /// next customer.
        /// </summary>
        public void OnLeaveCounter(NPCCustomer customer)
        {
            // make counter available after purchase
            if (customer == currentCustomer)
            {
                Opsive.Shared.Game.SchedulerBase.Schedule(2f, () =>
                {
                    currentCustomer = null;
                    if (Manager != null)
                    {
                        if (Manager.shop != null)
                        {
                            Manager.shop.OnCounterAvailable(this);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// First come, first served: a second staff member is ignored until the first leaves.
        /// </summary>
        public void ClaimCounterStaff(NPCStaff staff)
        {
            if (currentStaff == null)
            {
                currentStaff = staff;
            }
        }

        public void LeaveCounterStaff(NPCStaff staff)
        {
            if (currentStaff == staff)
            {
                currentStaff = null;
            }
        }

        /// <summary>
        /// Closing rejects the customer at the counter and clears the staff member's "counter"
        /// variable in its behavior tree, so they stop serving this counter. Opening only sets the
        /// flag and shows the hint.
        /// </summary>
        public void CloseCounter(bool isClose)
        {
            Data.isCounterActive = !isClose;
            Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowHint", new HintData { message = "This counter is now " + (isClose ? "closed" : "open") + " to customers!" });
            if (isClose)
            {
                if (currentCustomer != null)
                {
                    currentCustomer.OnReject();
                    currentCustomer = null;
                }
                if (currentStaff != null)
                {
                    currentStaff.behaviorTree.SetVariableValue("counter", null);
                    currentStaff = null;
                }
            }
        }
    }
}
