/*
 * Animates a merge inside a popup: two copies of a product slide together and are replaced by the
 * product they make. SetMergeProduct must run first, since it assigns all three sprites and hides
 * the images so nothing shows before PlayMergeSequence reveals them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.ootii.Messages;

namespace almost.WF
{
    public class NewProductPopup : MonoBehaviour
    {
        public Image merge1, merge2, finalProduct;

        public void SetMergeProduct(ProductItem product)
        {
            // Both merge images get the same sprite because two of one product combine into its
            // MakesProduct.
            merge1.sprite = merge2.sprite = product.sprite;
            this.finalProduct.sprite = product.MakesProduct.sprite;
            merge1.gameObject.SetActive(false);
            merge2.gameObject.SetActive(false);
            finalProduct.gameObject.SetActive(false);
        }

        public void PlayMergeSequence()
        {
            merge1.gameObject.SetActive(true);
            merge2.gameObject.SetActive(true);

            // Both tweens move to the local origin over 0.7 s with the same easing, so they arrive
            // together; the move sound hangs on the first tween's start only, so it plays once.
            merge1.transform.DOLocalMove(new Vector3(0, 0, 0), 0.7f).SetEase(Ease.InBack).OnStart(
                    () =>
                    {
                        AudioManager.Instance.PlaySound("newproduct_move", 1.0f, 0.2f);
                    }
                );

            // Only the second tween drives completion; with equal durations its end marks the end
            // of both moves.
            merge2.transform.DOLocalMove(new Vector3(0, 0, 0), 0.7f).SetEase(Ease.InBack).OnComplete(
                () =>
                {
                    merge1.gameObject.SetActive(false);
                    merge2.gameObject.SetActive(false);

                    finalProduct.gameObject.SetActive(true);
                    // Punches the scale by 1.1 on each axis over 0.3 s with one vibration and
                    // elasticity 1, then returns to the starting scale.
                    finalProduct.transform.DOPunchScale(Vector3.one * 1.1f, 0.3f, 1, 1);
                    AudioManager.Instance.PlaySound("newproduct_merge");
                }
            );
        }
    }
}
