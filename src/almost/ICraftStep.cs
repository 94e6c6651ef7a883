/*
 * A crafting step that is bound to CraftingLogic through Setup and can then be started, cancelled
 * or fed selected items, with IsFinished reporting completion.
 */
namespace almost
{
    public interface ICraftStep
    {
        CraftingLogic logic { get; set; }

        bool IsFinished { get; }

        void Setup(CraftingLogic cLogic);

        void OnStart();

        void OnCancel();

        void OnItemSelected(InventoryItem item);
    }
}
