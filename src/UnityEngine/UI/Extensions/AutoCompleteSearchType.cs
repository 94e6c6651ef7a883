/*
 * Names the two autocomplete search strategies, ArraySort and Linq.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq,
    }
}
