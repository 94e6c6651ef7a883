/*
 * Specializes the generic list adapter for chart entries and adds no members.
 */
using UnityEngine;

namespace almost
{
    public class ChartDataList : ListAdapter<ChartData>
    {
    }
}
