/*
 * Holds a button's label and action: Setup sets the label when a title Text exists and replaces
 * any earlier callback, and OnClick runs the callback, doing nothing when the callback is null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class InventoryItemActionButton : MonoBehaviour {

        public Text title;

        System.Action callback;

        public void Setup(string buttonText, System.Action callback)
        {
            if (title != null)
                title.text = buttonText;
            this.callback = callback;
        }

        public void OnClick()
        {
            callback?.Invoke();
        }
    }
}
