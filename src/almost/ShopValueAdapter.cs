/*
 * Lists shop values through the generic ListAdapter with no behavior of its own.
 */
using UnityEngine;

namespace almost
{
    public class ShopValueAdapter : ListAdapter<ShopValue>
    {
    }
}
