/*
 * On each enable, shows the glyph sprite GlyphManager gives for the action, hiding the icon when
 * there is none, and writes the action name label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class SetGlyph : MonoBehaviour
    {
        public Image icon;
        public Text text;

        public string action;
        public string actionName;

        private void OnEnable()
        {
            Sprite glyph = Singleton<GlyphManager>.Instance.GetGlyphForAction(action);

            if(icon != null)
            {
                if (glyph != null)
                    icon.sprite = glyph;

                icon.gameObject.SetActive(glyph != null);
            }
            
            if(text != null)
                text.text = actionName;
        }
    }
}
