/*
 * Records the level at which the shop button was clicked, and looks up its Button component once
 * in Awake. It listens for onUnlockReady and onUnlockedProduct only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;

namespace almost.WF {
    public class ShowShopButton : MonoBehaviour
    {
        public MR mr;

        private Button button;
        private void Awake()
        {
            button = GetComponent<Button> ();
        }

        private void OnEnable()
        {
            MessageDispatcher.AddListener("onUnlockReady", CheckButtonStatus);
            MessageDispatcher.AddListener("onUnlockedProduct", CheckButtonStatus);
        }
        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("onUnlockReady", CheckButtonStatus);
            MessageDispatcher.RemoveListener("onUnlockedProduct", CheckButtonStatus);
        }

        private void CheckButtonStatus(IMessage rMessage)
        {
        }
        
        /// <summary>
        /// Backed by VSS under the key shopClickedAt, with -1 passed as the fallback when nothing
        /// has been stored.
        /// </summary>
        private int LevelClicked
        {
            set
            {
                VSS.Set("shopClickedAt", value);
            }
            get
            {
                return VSS.Get("shopClickedAt", -1);
            }
        }
        
        public void OnClick()
        {
            // The level is stored before the annoying check, which compares against it.
            LevelClicked = mr.productUnlock.CurrentLevel;
            CheckIfAnnoying();
        }

        private void CheckIfInteractive()
        {
            // Interactive only from level 4: at level 3, 3 - 3 > 0 is false; at level 4, 1 > 0 is
            // true.
            button.interactable = mr.productUnlock.CurrentLevel - 3 > 0;
        }

        private void CheckIfAnnoying()
        {
            if (LevelClicked < mr.productUnlock.CurrentLevel)
            {
                SetAnnoying(true);
            }
            else
            {
                SetAnnoying(false);
            }
        }


        private void SetAnnoying(bool isAnnoying)
        {
            button.image = null;
        }
    }
}
