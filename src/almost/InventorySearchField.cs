/*
 * A search box that sends its text as "OnSearchInventory" on the parent object and clears itself
 * whenever "OnCategoryChanged" fires there. Setup must run before Search, since both events use
 * the stored parent object.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class InventorySearchField : MonoBehaviour
    {
        public InputField textField;

        public GameObject parentObject;

        /// <summary>
        /// Stores the parent and registers the category listener through OnSetup.
        /// </summary>
        public void Setup(GameObject parentGO)
        {
            parentObject = parentGO;
            OnSetup();
        }

        void OnSetup()
        {
            EventHandler.RegisterEvent<Category>(parentObject, "OnCategoryChanged", OnCategoryChanged);
        }

        void OnDisable()
        {
            EventHandler.UnregisterEvent<Category>(parentObject, "OnCategoryChanged", OnCategoryChanged);
        }

        void OnCategoryChanged(Category cat)
        {
            // Clears the box so a search typed under the previous category does not stay visible.
            textField.text = "";
        }

        public void Search()
        {
            EventHandler.ExecuteEvent<string>(parentObject, "OnSearchInventory", textField.text);
        }
    }

}
