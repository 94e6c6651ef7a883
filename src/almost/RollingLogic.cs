/*
 * Coordinates the rolling table. It holds the selected papers, weed and grinder stacks, the counts
 * weedInGrinder and weedInPaper, and a reference to each step, and the steps read and write this
 * shared state. Inventory items used on the table are routed by item type to the matching step. A
 * clipboard object shows the next instruction.
 */
using UnityEngine;
using Opsive.Shared.Inventory;
using TMPro;
using Opsive.Shared.Events;

namespace almost
{
    public class RollingLogic : MonoBehaviour
    {
        public Transform clipboardTarget;

        public RollingTableObject table;

        /// <summary>
        /// Weed amount now in the grinder; WeedStep treats any positive value as finished, and
        /// RollStep needs it back at zero.
        /// </summary>
        public int weedInGrinder
        {
            get; set;
        }

        /// <summary>
        /// Weed amount moved into the paper. PapersStep.OnWeedChanged caps it at RequiredWeed, and
        /// it is reset to zero when a joint is rolled or the papers change.
        /// </summary>
        public int weedInPaper
        {
            get; set;
        }

        public float grindProgress
        {
            get; set;
        }

        public PapersStep pStep;
        public WeedStep wStep;
        public GrinderStep gStep;
        public RollStep rStep;
        public PickupStep puStep;


        public InventoryItem selectedPapers;
        public InventoryItem selectedWeed;
        public InventoryItem selectedGrinder;



        /// <summary>
        /// Amount of weed one paper takes, read from the papers item's Yield value; 0 when no
        /// papers are selected.
        /// </summary>
        public int RequiredWeed
        {
            get
            {
                if (selectedPapers == null || selectedPapers.Item == null)
                    return 0;
                return ((ShopItem)selectedPapers.Item).GetRealValue(Value.Type.Yield);
            }
        }

        void Awake()
        {
            // Four steps are wired here in Awake, but puStep and table are only set in Start, so
            // they are not ready during other components' Awake.
            pStep.logic = this;
            wStep.logic = this;
            gStep.logic = this;
            rStep.logic = this;
            
            
        }

        // Start is called before the first frame update
        protected virtual void Start()
        {            
            EventHandler.RegisterEvent(clipboardTarget.gameObject, "OnClipboardAttached", OnClipBoardAttached);


            // table is looked up on a parent, so this object must sit under a RollingTableObject.
            table = gameObject.GetComponentInParent<RollingTableObject>();
            puStep.logic = this;
        }

        protected virtual void OnDestroy()
        {
            
            EventHandler.UnregisterEvent(clipboardTarget.gameObject, "OnClipboardAttached", OnClipBoardAttached);
            if (gotClipboard)
                EventHandler.ExecuteEvent("AttachClipboard", clipboardTarget, false);
        }

        public void SetClipboardText(string text)
        {
            EventHandler.ExecuteEvent(clipboardTarget.gameObject, "SetClipboardMessage", text);
        }

        /// <summary>
        /// Called from RollingTableObject.OnKeepUsing. On enable it requests the clipboard until
        /// one is attached, then refreshes the instructions.
        /// </summary>
        public void EnableColliders(bool isEnable)
        {
            var cols = GetComponentsInChildren<Collider>();
            foreach (var col in cols)
            {
                col.enabled = isEnable;
            }
            if (isEnable)
            {
                if (!gotClipboard)
                    EventHandler.ExecuteEvent("AttachClipboard", clipboardTarget, true);
                ShowInstructions();
            }
                
        }

        public void UseInventoryItem(InventoryItem item)
        {
            // Strains, papers and grinders go to their steps; any other item only refreshes the
            // instructions.
            if (item.Item is StrainItem) 
                SelectWeed(item);
            else if (item.Item is PapersItem)
                SelectPapers(item);
            else if (item.item is GrinderItem)
                SelectGrinder(item);
            ShowInstructions();
        }

        /// <summary>
        /// Shows the first missing requirement in this order: papers, weed, grinder, a paper on the
        /// table, then weed once both counts are zero. If none applies, the current text stays.
        /// </summary>
        private void ShowInstructions()
        {
            if (selectedPapers == null || selectedPapers.Item == null)
            {
                SetClipboardText("select your brand of papers boi");
            }
            else if (selectedWeed == null || selectedWeed.Item == null)
                SetClipboardText("now choose your dank-ass weed");
            else if(selectedGrinder == null || selectedGrinder.Item == null)
                SetClipboardText("choose a grinder to start rolling");
            else if (pStep.rollingPaper == null)
                SetClipboardText("get some papers out");
            else if (weedInGrinder == 0 && weedInPaper == 0)
                SetClipboardText("grab some weed");
           
        }

        private void SelectWeed(InventoryItem item)
        {
            if (selectedPapers == null || selectedPapers.Item == null)
            {
                SetClipboardText("Get some papers first!");
                return;
            }
            var levelWeed = ((ShopItem)item.Item).GetRealValue(Value.Type.ItemLevel);
            var levelPaper = ((PapersItem)selectedPapers.Item).jointItem.GetRealValue(Value.Type.ItemLevel);
            wStep.OnItemSelected(this, item);
        }

        private void SelectPapers(InventoryItem item)
        {
            pStep.OnItemSelected(this, item);
            // If a weed is already selected and its ItemLevel differs from the new papers'
            // ItemLevel, the weed selection is cleared so the two must match.
            if(selectedWeed == null || selectedWeed.Item == null)
            {
                return;
            }
            var w = selectedWeed.Item.ItemLevel;
            var p= item.Item.ItemLevel;
            if (w != p)
            {
                wStep.ClearSelection();
            }
        }

        private void SelectGrinder(InventoryItem item)
        {
            gStep.OnItemSelected(this, item);
        }

        public void OnCancel()
        {
            pStep.OnCancel();
            wStep.OnCancel();
            gStep.OnCancel();
            rStep.OnCancel();
        }

        bool gotClipboard = false;
        public void OnClipBoardAttached()
        {
            gotClipboard = true;
        }
    }
}
