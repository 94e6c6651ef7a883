/*
 * Contract for consumable objects. It holds the inventory item, the remaining amount, a consumed
 * flag, a high amount and the consumer, and has hooks to check, start, end and perform
 * consumption.
 */
using UnityEngine;

namespace almost
{
    public interface IConsumable
    {
        InventoryItem Consumable { get; set; }

        float ConsumableRemaining { get; set; }

        bool IsConsumed { get; set; }

        float HighAmount { get; set; }

        GameObject ConsumedBy { get; set; }

        bool CanConsume();

        void StartedConsuming();

        void EndedConsuming();

        void Consume(GameObject byCharacter);

        void AddItem(InventoryItem consumableItem);

        GameObject m_GameObject { get; }
    }
}
