/*
 * Default ICraftStep that does nothing: it keeps the CraftingLogic passed to Setup, never reports
 * finished, and ignores item selection, start and cancel unless a subclass overrides them.
 */
using UnityEngine;

namespace almost
{
    public class CraftStep : MonoBehaviour, ICraftStep
    {
        public virtual CraftingLogic logic { get; set;}

        public virtual bool IsFinished => false;

        public virtual void OnItemSelected(InventoryItem item)
        {
        }

        public virtual void Setup(CraftingLogic cLogic)
        {
            logic = cLogic;
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnCancel()
        {
        }
    }
}
