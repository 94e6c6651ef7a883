/*
 * Stores a single color as an asset, white by default.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Colors/Color")]
public class ColorSingleScheme : ScriptableObject
{
    public Color color = Color.white; 
}
