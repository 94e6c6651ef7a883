/*
 * Second step. A hint repeatedly moves from the shelf at spot 4 to the one at spot 6 over 2
 * seconds. A false drag flag destroys the hint. The first onMergeProduct unregisters that listener
 * and sends onStepComplete with stepNo and a 3-second delay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;

namespace almost.WF
{
    public class TutStep1 : TutorialStep
    {
        public MR mr;
        public GameObject hintPrefab;
        GameObject hint;
        List<ShelfScript> shelves = new List<ShelfScript>();

        public override void Begin()
        {
            MessageDispatcher.AddListener("onMergeProduct", OnMergeProduct);
            MessageDispatcher.AddListener("onDragProduct", OnDragProduct);

            shelves = new List<ShelfScript>();
            shelves.Add(mr.shelfManager.activeShelves.FirstOrDefault(s => s.spot == 4));
            shelves.Add(mr.shelfManager.activeShelves.FirstOrDefault(s => s.spot == 6));

            // show hint
            hint = Instantiate(hintPrefab, shelves[0].transform.position, Quaternion.identity, transform);

            // hint anim
            hint.transform.DOMove(shelves[1].transform.position, 2f)
                .SetLoops(-1);
        }

        void OnDragProduct(IMessage rMessage)
        {
            bool started = (bool)rMessage.Data;
            // Only a false flag in Data destroys the hint; a true one leaves it in place.
            if(!started) Destroy(hint);
        }

        void OnMergeProduct(IMessage rMessage)
        {
            // remove hint event call
            MessageDispatcher.RemoveListener("onMergeProduct", OnMergeProduct);
            // onDragProduct stays registered after completion and is removed only by Reset.
            MessageDispatcher.SendMessage(this, "onStepComplete", stepNo, 3f);
        }

        public override void Reset()
        {
            MessageDispatcher.RemoveListener("onMergeProduct", OnMergeProduct);
            MessageDispatcher.RemoveListener("onDragProduct", OnDragProduct);

            if(hint != null)
                Destroy(hint);
        }
    }
}
