/*
 * Base behaviour of a draggable product on a shelf. Setup must run first: it stores the shared MR,
 * the data and a random face animation, announces the product and starts MakeMoney every 5 s.
 * Remove, which OnDisable also runs, withdraws both. A product links itself to one shelf at a time
 * through MoveToShelf, MergeProducts or TrashIt. Each of these clears the old shelf's
 * back-reference only if it still points here. Sorting orders add a per-state increment to base
 * values of 20 for the body and 21 for the face.
 */
using com.ootii.Messages;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace almost.WF
{
    public class ProductScript : Dragable
    {
        private int bodySortOrder = 20;
        private int eyeSortOrder = 21;

        public SpriteRenderer spriteRenderer;
        public SpriteRenderer faceRenderer;
        protected MR mr;
        private ProductData _productData;
        protected bool wasDragged = false;
        private AnimationAsset animationAsset;
        private bool isMerging;
        public ProductData Data
        {
            get { return _productData; }
            set { _productData = value; }
        }

        public ShelfScript ShelfScript { get; set; }

        public void Setup(MR mr, ProductData productData)
        {
            this.mr = mr;
            Data = productData;

            animationAsset = mr.db.RandomFaceAnimation;
            
            MessageDispatcher.SendMessage(this, "onProductAdded", true);
            MessageDispatcher.SendMessage(gameObject, "playSpriteAnim", animationAsset, 0.1f);
            InvokeRepeating(nameof(MakeMoney), 5, 5);
            SetSortingOrder(0);
        }

        public void Remove()
        {
            MessageDispatcher.SendMessage(this, "onProductAdded", false);
            CancelInvoke(nameof(MakeMoney));
        }
        
        private void OnDisable()
        {
            Remove();
        }

        public virtual void MoveToShelf(ShelfScript shelfScript)
        {
            if (ShelfScript != null && ShelfScript.ProductScript == this)
            {
                ShelfScript.ProductScript = null;
            }
            ShelfScript = shelfScript;
            ShelfScript.ProductScript = this;
            transform.DOMove(shelfScript.productAnchor.transform.position, 0.3f)
                .OnComplete(() =>
                {
                    // After a player drop, the product settles at -5 (body 15, face 16), below
                    // undragged products at 0; moves that did not follow a drag keep their order.
                    if (wasDragged)
                        SetSortingOrder(-5);

                    wasDragged = false;
                });
        }

        public void MergeProducts(ShelfScript shelfScript)
        {
            if (ShelfScript != null && ShelfScript.ProductScript == this)
            {
                ShelfScript.ProductScript = null;
            }

            isMerging = true;
            // This method does not set IsUnlocked itself; it only sends onUnlockedProduct.
            if (!Data.Product.MakesProduct.IsUnlocked)
                MessageDispatcher.SendMessage(this, "onUnlockedProduct", Data.Product);

            // The shelf's current product slides 1 unit left of the anchor and this one 1 unit
            // right over 0.3 s. Both then meet at the anchor over 0.2 s before the merge
            // completes. The shelf's ProductScript must still be set when each callback runs.
            shelfScript.ProductScript.transform.DOMove(shelfScript.productAnchor.transform.position - (Vector3.right * 1f), 0.3f);
            transform.DOMove(shelfScript.productAnchor.transform.position + Vector3.right * 1f, 0.3f).OnComplete(() =>
            {
                Singleton<AudioManager>.Instance.PlaySound("swish");
                shelfScript.ProductScript.transform.DOMove(shelfScript.productAnchor.transform.position, 0.2f);
                transform.DOMove(shelfScript.productAnchor.transform.position, 0.2f).OnComplete(() =>
                {
                    OnMergeComplete(shelfScript);
                    // Destroy takes effect at the end of the frame, so this object is still valid
                    // for this write.
                    isMerging = false;
                });
            });
        }

        private void OnMergeComplete(ShelfScript shelfScript)
        {
            Destroy(shelfScript.ProductScript.gameObject);
            if (gameObject != null)
                Destroy(gameObject);

            MessageDispatcher.SendMessage(shelfScript.productAnchor.transform.position, "spawnParticle", "ProductMergeParticle1");
            Singleton<AudioManager>.Instance.PlaySound("product_merge");
            // The result is the item this product makes, placed on the target shelf.
            mr.shelfManager.AddNewProduct(shelfScript, CreateProductData(Data.Product.MakesProduct));
        }

        public void TrashIt()
        {
            if (ShelfScript != null && ShelfScript.ProductScript == this)
            {
                ShelfScript.ProductScript = null;
            }

            MessageDispatcher.SendMessage(transform.position, "spawnParticle", "ProductTrashParticle");
            Singleton<AudioManager>.Instance.PlaySound("product_trash");

            if (gameObject != null)
                Destroy(gameObject);
        }

        public virtual void MakeMoney()
        {
            if (Data.Product.Profit > 0)
            {
                // Sent as a long because WeedFactory.OnMakeMoney unboxes the message data as long;
                // a value boxed as another type would throw there.
                long profit = (long)Data.Product.Profit;
                MessageDispatcher.SendMessage(this, "onMakeMoney", profit);
            }
        }

        protected override void OnDragStart()
        {
            MessageDispatcher.SendMessage(this, "onDragProduct", true);
            // Index 0 of productAnims is the drag and highlight animation; faces are picked from
            // the other entries.
            MessageDispatcher.SendMessage(gameObject, "playSpriteAnim", mr.db.productAnims[0]);
            Singleton<AudioManager>.Instance.PlaySound(string.IsNullOrEmpty(Data.Product.Sound) ? "product_drag" : Data.Product.Sound);
            SetSortingOrder(5);
        }

        protected override void OnDragStop()
        {
            // Read by MoveToShelf's tween callback, which lowers the sorting order and then clears
            // this flag.
            wasDragged = true;
            MessageDispatcher.SendMessage(this, "onDragProduct", false);
            MessageDispatcher.SendMessage(gameObject, "playSpriteAnim", animationAsset);
        }

        public void SetSortingOrder(int increment)
        {
            // The face stays one above the body for any increment; for example, 5 gives 25 and 26
            // while dragging.
            spriteRenderer.sortingOrder = bodySortOrder + increment;
            faceRenderer.sortingOrder = eyeSortOrder + increment;
        }

        public void Highlight(bool isHighlight)
        {
            if (isHighlight)
            {
                MessageDispatcher.SendMessage(gameObject, "playSpriteAnim", mr.db.productAnims[0]);
            }
            else
            {
                MessageDispatcher.SendMessage(gameObject, "playSpriteAnim", animationAsset);
            }
        }

        protected ProductData CreateProductData(ProductItem productItem, ProductItem makesProduct = null)
        {
            return new ProductData()
            {
                Product = productItem,
                MakesProduct = makesProduct
            };
        }
    }
}
