using UnityEngine;
using Doozy.Engine.UI;

namespace almost.WF
{
    /// <summary>
    /// simple script for calling popup with a button.
    /// </summary>
    public class ShowPopupButton : MonoBehaviour
    { 
        public string popupName;
        public void OnClick()
        {
            // Queued with the popup manager instead of being shown directly.
            UIPopupManager.AddToQueue(UIPopup.GetPopup(popupName), false);
        }
    }
}
