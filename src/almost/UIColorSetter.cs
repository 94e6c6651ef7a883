/*
 * Applies one shared colour in Awake, to the Image if there is one and otherwise to the Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class UIColorSetter : MonoBehaviour
    {
        public ColorSingleScheme scheme;
        void Awake()
        {
            Image newImg = GetComponent<Image>();
            if(newImg)
            {
                newImg.color = scheme.color;
                // Returning here means an object with both an Image and a Text has only its Image
                // coloured.
                return;
            }
            Text newTxt= GetComponent<Text>();
            if(newTxt)
            {
                newTxt.color = scheme.color;
            }
        }
    }
}
