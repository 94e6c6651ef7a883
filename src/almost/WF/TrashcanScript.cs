/*
 * Pops a trashcan in with a scale tween when a product drag starts and shrinks it on drop. If the
 * product was released near the can, it is trashed.
 */
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;

namespace almost.WF
{
    public class TrashcanScript : MonoBehaviour
    {
        private ProductScript product;

        private void OnEnable()
        {
            // Starting at zero scale keeps the can hidden until the first drag message arrives.
            transform.localScale = Vector3.zero;
            MessageDispatcher.AddListener("onDragProduct", OnDragProduct);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("onDragProduct", OnDragProduct);
        }

        private void OnDragProduct(IMessage rMessage)
        {
            product = rMessage.Sender as ProductScript;
            var value = (bool)rMessage.Data;
            Show(value);
        }

        private void Show(bool isShow)
        {
            // Killing running tweens first stops show and hide tweens from running at the same
            // time.
            transform.DOKill();
            if (isShow)
                transform.DOScale(1, .5f).SetEase(Ease.OutBack);
            else
            {
                transform.DOScale(0, .5f).SetEase(Ease.InBack);
                // The can's position is converted from screen to world space. Copying the
                // product's z makes the check planar, so a drop within 20 world units trashes the
                // product.
                var pos = Singleton<CameraHelper>.Instance.main.ScreenToWorldPoint(transform.position);
                pos.z = product.transform.position.z;
                if (Vector3.Distance(pos, product.transform.position) < 20)
                    product.TrashIt();
            }
                
        }
    }
}
