/*
 * Handles taking weed from the selected strain. Selecting a strain shows the jar, and interacting
 * deducts RequiredWeed from the stack, spawns a nug and starts dragging it. Finishing the drag
 * tweens the nug onto the grinder's weedTop and hands it to the grinder step. Cancelling tweens it
 * back to nugTarget, refunds the weed and destroys it. The step counts as finished once the
 * grinder holds weed.
 */
using UnityEngine;
using Opsive.Shared.Inventory;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using DG.Tweening;
using DarkTonic.MasterAudio;

namespace almost
{
    public class WeedStep : DragStep, IRollStep, IInteractableTarget
    {
        public GameObject jarObject;
        public GameObject[] weedPrefabs;
        public Transform nugTarget;
        public Transform jarTargt;
        public WeedNug weedNug { get; set; }
        public RollingLogic logic { get; set; }


        public bool IsFinished
        {
            get { return logic.weedInGrinder > 0; }
        }

        public void OnCancel()
        {
            StopDrag(true);
        }

        public bool CanInteract(GameObject character)
        {
            if (logic == null)
                return false;
            // Also needs a paper on the table and no nug already out, so only one nug exists at a
            // time.
            return !IsFinished && logic.selectedWeed != null && logic.selectedWeed.Item != null && weedNug == null && logic.weedInGrinder <= 0
                && logic.pStep.rollingPaper != null;
        }

        public void Interact(GameObject character)
        {
            // Weed is taken in whole RequiredWeed portions; e.g. with 12 in stock and 10 required,
            // 2 remain, while with 8 in stock the player gets an error and the clipboard shows the
            // requirement.
            if (logic.selectedWeed.Quantity >= logic.RequiredWeed)
            {
                logic.selectedWeed.Quantity -= logic.RequiredWeed;
                InstantiateWeed();
                logic.SetClipboardText("Put tha nug in the grinder");
            }
            else
            {
                EventHandler.ExecuteEvent("ShowError", "Not enough weed!");
                logic.SetClipboardText("The "+ logic.selectedPapers.Item + " require " + logic.RequiredWeed + "G of weed!");
            }
        }

        public string AbilityMessage()
        {
            return "Grab some weed " + logic.table.ColorString("#70FF8EFF", "[" + logic.selectedWeed.quantity + "G Remaining]");
        }

        public void OnItemSelected(RollingLogic rLogic, InventoryItem inventoryItem)
        {
            logic = rLogic;
            logic.rStep.logic= rLogic;
            // Choosing the same strain again leaves the jar as it is.
            if (logic.selectedWeed != null && inventoryItem.Item == logic.selectedWeed.Item)
            {
                return;
            }
            logic.selectedWeed = inventoryItem;
            InstantiateJar();
        }

        void InstantiateJar()
        {
            // The jar is reused rather than instantiated: it is moved 0.2 above jarTargt, shown,
            // then tweened down.
            jarObject.transform.position = jarTargt.position + new Vector3(0,0.2f,0);
            jarObject.SetActive(true);
            jarObject.transform.DOMove(jarTargt.position, 0.5f);
            MasterAudio.PlaySound3DAtTransform("putOnTable", transform);
        }

        public void ClearSelection()
        {
            Debug.Log("Clearing weed selection");
            jarObject.SetActive(false);
            logic.selectedWeed = null;
        }


        public GameObject weedPrefab
        {
            get
            {
                // The nug prefab depends on portion size: under 10 uses the first prefab, and 10
                // to 19 uses the second.
                if (logic.RequiredWeed < 10)
                    return weedPrefabs[0];
                else if (logic.RequiredWeed < 20)
                    return weedPrefabs[1];
                return weedPrefabs[3];
            }
        }

        void InstantiateWeed()
        {
            var obj = Instantiate(weedPrefab, nugTarget.position, Quaternion.identity, jarObject.transform);
            obj.transform.localScale = Vector3.one * 3;
            dragTransform = obj.transform;
            weedNug = obj.GetComponent<WeedNug>();
            MasterAudio.PlaySound3DAtTransform("takeWeed", transform);
            StartDrag();
        }

        public override void OnFinishedDrag()
        {
            base.OnFinishedDrag();
            dragTransform.DOMove(logic.gStep.grinder.weedTop.transform.position, 0.2f).OnComplete(() => 
            { 
                logic.gStep.OnAddedNug(weedNug.gameObject);
                weedNug = null;
            });
            // Cleared right away; the tween callback uses weedNug, not dragTransform.
            dragTransform = null;
        }

        public override void OnCancelDrag()
        {
            base.OnCancelDrag();
            // The refund is applied only when the return tween completes.
            dragTransform.DOMove(nugTarget.position, 0.3f).OnComplete(() =>
            {
                logic.selectedWeed.Quantity += logic.RequiredWeed;
                Destroy(dragTransform.gameObject);
            });
        }
    }
}
