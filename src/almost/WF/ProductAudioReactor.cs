/*
 * Makes a product pulse to a beat. Each onBeat message carries a beat number, and when it equals
 * the product's level modulo 3 plus one, the target scale jumps to 1.1. Update then grows the
 * object toward that target and eases it back to 1.
 */
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF
{
    public class ProductAudioReactor : MonoBehaviour
    {
        private ProductItem _product;
        private float targetScale = 1f; 
        private float currentScale = 1f;

        private void OnEnable()
        {
            MessageDispatcher.AddListener("onBeat", OnBeat);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("onBeat", OnBeat);
        }

        /// <summary>
        /// Looked up lazily from the ProductScript on the same object and cached once found; while
        /// none is found it stays null and is looked up again on the next access.
        /// </summary>
        public ProductItem Product
        {
            get
            {
                if (_product == null)
                {
                    var productScript = GetComponent<ProductScript>();
                    if (productScript != null)
                    {
                        _product = productScript.Data.Product;
                    }
                }

                return _product;
            }
        }
        private void OnBeat(IMessage rMessage)
        {
            if (Product == null)
                return;

            int beat = (int)rMessage.Data;
            // Spreads products over three beats: levels 0, 3 and 6 react to beat 1, and levels 1,
            // 4 and 7 react to beat 2.
            if ((Product.level % 3 + 1) == beat)
            {
                targetScale = 1.1f;
            }
        }

        void Update()
        {
            // Smooth transition from target scale to base scale
            if (targetScale > 1.0f) // Bump scale
            {
                // Move the current scale towards the target scale
                if (currentScale < targetScale)
                {
                    // Grows at 1 unit per second, so the 0.1 bump takes about 0.1 s; once reached,
                    // the target resets to 1.
                    currentScale = Mathf.MoveTowards(currentScale, targetScale, Time.deltaTime * 1);
                }
                else
                {
                    targetScale = 1;
                }
            }
            else // Smooth out the bump
            {
                // Closes Time.deltaTime * 10 of the remaining gap each frame, about a sixth of it
                // at 60 fps.
                currentScale = Mathf.Lerp(currentScale, targetScale, Time.deltaTime * 10);
            }

            transform.localScale = Vector3.one * currentScale;
        }
    }
}
