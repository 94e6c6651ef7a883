/*
 * Turns a shelved box into the product it holds when tapped. MoveToShelf drops the box onto a
 * shelf with a bounce and re-arms tapping. OnPointerDown accepts one tap and announces the
 * opening. After 0.3 s, AddProduct unlocks the contained item, has the shelf manager spawn it on
 * the same shelf and destroys the box. The drag hooks have empty bodies, and MakeMoney only
 * replays a tween, so a box earns nothing.
 */
using com.ootii.Messages;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace almost.WF
{
    public class BoxScript : ProductScript, IPointerDownHandler
    {
        public DOTweenAnimation tweenAnim;
        private bool clicked = false;

        public override void MoveToShelf(ShelfScript shelfScript)
        {
            clicked = false;
            if (ShelfScript != null && ShelfScript.ProductScript == this)
            {
                ShelfScript.ProductScript = null;
            }
            ShelfScript = shelfScript;
            ShelfScript.ProductScript = this;
            // Starting 10 units up lets the bounce tween visibly drop the box onto the anchor;
            // order 50 keeps it drawn on top until it lands and returns to 10.
            transform.localPosition += Vector3.up * 10;

            Singleton<AudioManager>.Instance.PlaySound("box_drop", 1, 0.2f);
            MessageDispatcher.SendMessage(shelfScript.productAnchor.transform.position, "spawnParticle", "BoxDropParticle", 0.3f);
            spriteRenderer.sortingOrder = 50;
            transform.DOMove(shelfScript.productAnchor.transform.position, 1).SetEase(Ease.OutBounce).OnComplete(() => { spriteRenderer.sortingOrder = 10; });
        }

        public override void OnDrag(PointerEventData eventData)
        {
        }
        protected override void OnDragStart()
        {
        }

        protected override void OnDragStop()
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (clicked)
                return;

            clicked = true;
            MessageDispatcher.SendMessage(this, "onBoxOpen", ShelfScript, 0);
            Singleton<AudioManager>.Instance.PlaySound("box_open");
            MessageDispatcher.SendMessage(transform.position, "spawnParticle", "BoxOpenParticle");
            Invoke(nameof(AddProduct), 0.3f);
        }

        private void AddProduct()
        {
            if (!Data.MakesProduct.IsUnlocked)
                Data.MakesProduct.IsUnlocked = true;

            // The spawned product's data carries only its Product; its MakesProduct stays null.
            mr.shelfManager.AddNewProduct(ShelfScript, CreateProductData(Data.MakesProduct));
            Destroy(gameObject);
        }

        public override void MakeMoney()
        {
            tweenAnim.DORestart(true);
        }
    }
}
