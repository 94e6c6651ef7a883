/*
 * Contract for box selection items: a selected flag, a preselected flag and their Transform.
 */
namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected { get; set; }
        bool preSelected { get; set; }

        Transform transform { get; }
    }
}
