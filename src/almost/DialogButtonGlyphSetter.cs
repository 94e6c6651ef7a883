using PixelCrushers;

namespace almost
{
    /// <summary>
    /// Sets the button's glyph. The glyph will be set when the button is enabled.
    /// </summary>
    public class DialogButtonGlyphSetter : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// The UIButtonKeyTrigger associated with the button.
        /// </summary>
        public UIButtonKeyTrigger uiButtonKeyTrigger;

        /// <summary>
        /// The text display's image for the button.
        /// </summary>
        public UnityEngine.UI.Image actionKeyIcon;

        /// <summary>
        /// The text display for the button.
        /// </summary>
        public UnityEngine.UI.Text actionKey;

        private Rewired.Player player;
        private string action;

        /// <summary>
        /// Try to find the required variables.
        /// </summary>
        private void OnEnable()
        {
            // Falls back to a trigger on the same object when none is assigned in the inspector.
            if (uiButtonKeyTrigger == null)
                uiButtonKeyTrigger = GetComponent<UIButtonKeyTrigger>();
            // The action name and player are read once, on the first enable, and reused
            // afterwards.
            if (player == null)
            {
                action = uiButtonKeyTrigger.buttonName;
                player = GlyphManager.Instance.player;
            }
            // Update the buttons when we start.
            if (uiButtonKeyTrigger != null)
            {
                SetGlyph();
            }
        }

        /// <summary>
        /// Set's the glyph.
        /// </summary>
        private void SetGlyph()
        {
            // A sprite glyph is preferred; the key's text name is only used when no glyph exists
            // for the action.
            var glyph = GlyphManager.Instance.GetGlyphForAction(action);
            if (glyph != null)
            {
                // Skips reassigning an identical sprite to avoid a needless image refresh.
                if (glyph != actionKeyIcon.sprite)
                {
                    actionKeyIcon.sprite = glyph;
                }
            }
            else
            {
                // Takes the first mapped element across the player's controllers, including
                // disabled maps as the true flag asks.
                var actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(action, true);
                if (actionElementMap != null)
                {
                    actionKey.text = actionElementMap.elementIdentifierName;
                }
            }
        }
    }
}
