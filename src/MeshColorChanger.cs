/*
 * On each enable, applies color to the _Color property of this renderer's own material instance,
 * which is fetched once and then reused.
 */
using UnityEngine;

public class MeshColorChanger : MonoBehaviour
{
    public Color color = Color.white;

    private Material material;

    void OnEnable()
    {
        ChangeColor();
    }

    void ChangeColor()
    {
        if (material == null)
        {
            Renderer rend = GetComponent<Renderer>();
            material = rend.material;
        }

        material.SetColor("_Color", color);
    }


}
