/*
 * Third step. It puts a hint rotated 90 degrees 1.25 units above the pothead, pulsing from 0.8 to
 * 1 scale. On the first onHarvest it destroys the hint, unregisters and sends onStepComplete with
 * stepNo.
 */
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;

namespace almost.WF
{
    public class TutStep2 : TutorialStep
    {
        public MR mr;
        public PotheadMini pothead;
        public GameObject hintPrefab;
        GameObject hint;
        public override void Begin()
        {
            MessageDispatcher.AddListener("onHarvest", OnHarvest);

            hint = Instantiate(hintPrefab, pothead.pothead.transform.position + Vector3.up * 1.25f, Quaternion.identity, transform);
            hint.transform.localScale = Vector3.one * 0.8f;
            hint.transform.localRotation = Quaternion.Euler(0,0,90);
            // Restart loops snap the scale back to 0.8 each cycle instead of easing down.
            hint.transform.DOScale(1f, 0.5f)
                .SetLoops(-1, LoopType.Restart);
        }

        void OnHarvest(IMessage rMessage)
        {
            Destroy(hint);
            MessageDispatcher.RemoveListener("onHarvest", OnHarvest);
            MessageDispatcher.SendMessage(this, "onStepComplete", stepNo);
        }

        public override void Reset()
        {
            MessageDispatcher.RemoveListener("onHarvest", OnHarvest);
            if (hint != null)
                Destroy(hint);
        }
    }
}
