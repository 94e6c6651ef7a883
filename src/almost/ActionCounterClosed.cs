/*
 * Opens or closes a counter from its options mode. Each asset targets one state through isClosed
 * and is offered only while the counter is in the other state.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenuAttribute(menuName = "InteractActions/CounterClosed")]
    public class ActionCounterClosed : ActionBO
    {
        private CounterObject counter;
        public bool isClosed;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (!(bo is IOptionsMode) || !(bo as IOptionsMode).OptionsMode) return false;
            // The cast result is kept for StartAction, which relies on this check having run for
            // the same counter.
            counter = bo as CounterObject;
            return counter != null && counter.IsClosed != isClosed && base.IsAvailable(player, bo);
        }

        public override void StartAction(GameObject player, BO bo)
        {
            if (counter != null) counter.CloseCounter(isClosed);
        }
    }
}
