/*
 * Drives one shelf slot: it shows its ShelfItem sprite, holds a single ProductScript reference and
 * keeps its ShelfData in step with that product. Setup must run with data before a product is
 * assigned, because the product setter writes into Data. While a product is dragged, each
 * listening shelf tints itself and its product green if it holds a different ProductScript of the
 * same product kind. The tint is cleared on drop.
 */
using DG.Tweening;
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF
{
    public class ShelfScript : MonoBehaviour
    {
        public SpriteRenderer mainRenderer;
        public Transform productAnchor;

        private MR mr;
        private ShelfData _shelfData;
        private ProductScript _productScript;
        public int spot;

        private void OnEnable()
        {
            MessageDispatcher.AddListener("onDragProduct", OnDragProduct);
        }

        public void OnDisable()
        {
            MessageDispatcher.RemoveListener("onDragProduct", OnDragProduct);
        }

        public void OnDragProduct(IMessage message)
        {
            var product = message.Sender as ProductScript;
            // The message data is a bool, true when a drag starts and false when it ends. The
            // sender is the dragged product.
            var value = (bool)message.Data;
            if (value)
                OnDragProduct(product);
            else
                OnDropProduct(product);
        }

        //props
        public ShelfData Data
        {
            get
            {
                return _shelfData;
            }
            set
            {
                _shelfData = value;
            }
        }

        public ProductScript ProductScript
        {
            get
            {
                return _productScript;
            }
            set
            {
                // Assigning a product also copies its data into Data.productData, and assigning
                // null clears it, so the shelf data follows the placed product.
                _productScript = value;
                if (value != null)
                    Data.productData = _productScript.Data;
                else
                    Data.productData = null;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return ProductScript == null;
            }
        }

        //methods
        public ShelfScript Setup(MR mr, ShelfData data = null)
        {
            this.mr = mr;
            Data = data;
            if (Data != null)
            {
                SetupShelf(Data.Shelf);                
            }
            // Without data the shelf stays inactive and is never drawn without a ShelfItem.
            gameObject.SetActive(Data != null);
            return this;
        }

        public void SetupShelf(ShelfItem newShelfItem)
        {
            Data.Shelf = newShelfItem;
            mainRenderer.sprite = Data.Shelf.sprite;
        }

        public void OnDragProduct(ProductScript product)
        {
            // Highlights only when this shelf holds a product of the same kind that is not the
            // dragged instance itself.
            if (ProductScript != null && ProductScript.Data.Product == product.Data.Product && ProductScript != product)
                Highlight(true);
            else
                Highlight(false);
        }

        public void OnDropProduct(ProductScript product)
        {
            Highlight(false);
        }

        private void Highlight(bool isHighlight)
        {
            if (ProductScript != null)
                ProductScript.Highlight(isHighlight);
            
            // The shelf tint is set even when the shelf is empty, so every drop resets it to
            // white.
            mainRenderer.color = isHighlight ? Color.green : Color.white;
        }
    }
}
