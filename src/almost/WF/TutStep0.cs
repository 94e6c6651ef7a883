/*
 * First tutorial step. It makes sure the shelves at spots 4 and 6 each hold a product, places a
 * pulsing hint over spot 4, and waits for onBoxOpen. Each opened shelf leaves the list and the
 * hint jumps to the next one. When none remain, it destroys the hint, unregisters and sends
 * onStepComplete with stepNo.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;

namespace almost.WF
{
    public class TutStep0 : TutorialStep
    {
        public MR mr;
        public GameObject hintPrefab;
        GameObject hint;
        List<ShelfScript> shelves = new List<ShelfScript>();

        public override void Begin()
        {
            // wait for the shelves to be opened
            MessageDispatcher.AddListener("onBoxOpen", OnBoxOpen);

            // push new products on these shelves
            shelves = new List<ShelfScript>();

            // FirstOrDefault gives null when no active shelf has spot 4, so this step needs both
            // spots present.
            shelves.Add(mr.shelfManager.activeShelves.FirstOrDefault(s => s.spot == 4));
            if (shelves[0].IsEmpty)
                MessageDispatcher.SendMessage(shelves[0], "onAddNewProduct", mr.productManager.CreateProductData());

            shelves.Add(mr.shelfManager.activeShelves.FirstOrDefault(s => s.spot == 6));
            if (shelves[1].IsEmpty)
                MessageDispatcher.SendMessage(shelves[1],  "onAddNewProduct", mr.productManager.CreateProductData());

            // show hint
            hint = Instantiate(hintPrefab, shelves[0].transform.position, Quaternion.identity, transform);

            // hint anim
            hint.transform.DOScale(1.1f, 0.5f)
                .SetLoops(-1, LoopType.Yoyo);
        }

        void OnBoxOpen(IMessage rMessage)
        {
            ShelfScript shelf = rMessage.Data as ShelfScript;
            // Data carries the opened shelf. Removing a shelf not in the list changes nothing, so
            // opening another shelf only moves the hint back to the first one remaining.
            shelves.Remove(shelf);
            if (shelves.Count > 0)
            {
                hint.transform.DOMove(shelves[0].transform.position, 0.1f);
                return;
            }

            // no more shelves to open, destroy hint
            Destroy(hint);
            // remove hint event call
            MessageDispatcher.RemoveListener("onBoxOpen", OnBoxOpen);
            MessageDispatcher.SendMessage(this, "onStepComplete", stepNo);
        }

        public override void Reset()
        {
            MessageDispatcher.RemoveListener("onBoxOpen", OnBoxOpen);

            if(hint != null)
                Destroy(hint);
        }
    }
}
