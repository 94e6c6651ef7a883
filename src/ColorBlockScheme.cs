/*
 * Stores a UI ColorBlock as an asset, created from the Colors/ColorBlock menu.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Colors/ColorBlock")]
public class ColorBlockScheme : ScriptableObject
{
    public ColorBlock colors;

    
}
