/*
 * Binds the generic list adapter to ItemValue entries, with no extra behaviour.
 */
using UnityEngine;

namespace almost
{
    public class ValueListUI : ListAdapter<ItemValue>
    {
    }

}
