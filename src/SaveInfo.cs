/*
 * Init gives the icon and label the configured color, sets the icon sprite, and shows the given
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveInfo : MonoBehaviour
{
    public Image icon;
    public Text text;

    public Color color = Color.white;
    public Sprite sprite;

    public void Init(string value)
    {
        icon.color = color;
        icon.sprite = sprite;
        text.color = color;
        text.text = value;
    }
}
