/*
 * Runs the paper stage of the rolling table. Picking a brand puts its box on the table, and each
 * interaction spends one paper from the selected stack and tweens a paper onto paperTarget. State
 * lives on RollingLogic (selectedPapers, weedInPaper, RequiredWeed), and a placed paper counts as
 * finished. WeedStep and RollStep read rollingPaper before they proceed.
 */
using UnityEngine;
using Opsive.Shared.Inventory;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using DG.Tweening;
using DarkTonic.MasterAudio;

namespace almost
{
    public class PapersStep : MonoBehaviour, IRollStep, IInteractableTarget
    {
        

        public GameObject boxObject { get; set; }
        public Transform boxTarget;
        public Transform paperTarget;


        public RollingPaper rollingPaper { get; set; }


        public RollingLogic logic { get; set; }

        /// <summary>
        /// Finished as soon as a paper object exists; RollStep destroys the paper after rolling,
        /// which reopens this step.
        /// </summary>
        public bool IsFinished
        {
            get { return rollingPaper != null; }
        }

        public void OnCancel()
        {
            
        }


        /// <summary>
        /// Needs a selected paper stack, no paper already on the table and no joint currently held
        /// by RollStep.
        /// </summary>
        public bool CanInteract(GameObject character)
        {
            if (logic == null || logic.selectedPapers == null || logic.selectedPapers.Item == null)
                return false;
            return !IsFinished && logic.rStep.joint == null;
        }

        public void Interact(GameObject character)
        {
            if (logic != null && logic.selectedPapers != null && logic.selectedPapers.Item != null)
            {
                // Quantity is checked here rather than in CanInteract, so the prompt still shows
                // for an empty stack and the player gets an error message instead.
                if (logic.selectedPapers.Quantity < 1)
                {
                    EventHandler.ExecuteEvent("ShowError", "You're out of " + logic.selectedPapers.Item.ItemName + "!");
                    return;
                }
                InstantiatePaper();
            }
        }

        public string AbilityMessage()
        {
            return "Grab some papers " + logic.table.ColorString("#70FF8EFF", "[" + logic.selectedPapers.quantity + " Remaining]");
        }

        /// <summary>
        /// Re-selecting the same item does nothing. Otherwise a paper already on the table is
        /// refunded to the old stack before that stack is replaced, weedInPaper is reset to zero,
        /// and the new brand's box replaces the old one.
        /// </summary>
        public void OnItemSelected(RollingLogic rLogic, InventoryItem inventoryItem)
        {
            logic = rLogic;
            if (inventoryItem.Item == logic.selectedPapers.Item)
            {
                return;
            }
            if (rollingPaper != null) //if paper already on table just refund that one
            {
                logic.selectedPapers.Quantity += 1;
            }

            Remove3DGObjets(); //remove present objects

            logic.weedInPaper = 0;
            logic.selectedPapers = inventoryItem;
            InstantiateBox();
        }

        private void Remove3DGObjets()
        {
            //destroy on table
            if (rollingPaper != null)
                Destroy(rollingPaper.gameObject);

            //destroy box
            if (boxObject != null)
                Destroy(boxObject);
        }

        void InstantiateBox()
        {
            boxObject = Instantiate(logic.selectedPapers.Item.Prefab, boxTarget.position + Vector3.up * 0.2f, boxTarget.rotation, boxTarget);
            boxObject.transform.DOMove(boxTarget.position, 0.5f).OnComplete(()=>
            {

            });
            MasterAudio.PlaySound3DAtTransform("putOnTable", transform);

            logic.SetClipboardText("get some papers out");
        }


        
        void InstantiatePaper()
        {
            logic.selectedPapers.Quantity -= 1; //remove from quantity, will refund if destroyed.
            MasterAudio.PlaySound3DAtTransform("papers", transform);
            // The papers item's paperObject spawns just off the box along its up axis, parented to
            // paperTarget, then tweens to paperTarget and reveals its filter once it lands.
            var obj = Instantiate(((PapersItem)logic.selectedPapers.Item).paperObject, boxTarget.position + boxTarget.up * 0.1f, boxTarget.rotation, paperTarget);
            rollingPaper = obj.GetComponent<RollingPaper>();
            rollingPaper.transform.DOMove(paperTarget.position, 0.5f).OnComplete(() =>
           {
               rollingPaper.ShowFilter();
           });

            logic.SetClipboardText("take a nug of weed");
        }

        public void DestroyPaper()
        {
            if (rollingPaper != null)
                Destroy(rollingPaper.gameObject);
        }

        public void OnWeedChanged()
        {
            // Clamps weedInPaper to RequiredWeed and scales the visible weed by the fill fraction;
            // e.g. 15 of a required 10 becomes 10, giving size 1, while 5 of 10 gives 0.5.
            if (logic.weedInPaper > logic.RequiredWeed)
                logic.weedInPaper = logic.RequiredWeed;
            var size = (float)logic.weedInPaper / (float)logic.RequiredWeed;
            rollingPaper.SetWeedSize(size);
        }
    }
}
