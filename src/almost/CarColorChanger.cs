/*
 * On enable, caches the first material on this object's MeshRenderer whose name contains
 * "car_color".
 */
using UnityEngine;

namespace almost
{
    public class CarColorChanger : MonoBehaviour
    {
        Material material;

        private void OnEnable()
        {
            ChangeColor();
        }

        void ChangeColor()
        {
            // The search runs only while nothing is cached; if no material matches, the field
            // stays null and the next enable searches again.
            if (material == null)
            {
                MeshRenderer mesh = GetComponent<MeshRenderer>();
                for (int i = 0; i < mesh.materials.Length; i++)
                {
                    Material m = mesh.materials[i];
                    if (!m.name.Contains("car_color"))
                    {
                        continue;
                    }
                    material = m;
                    break;
                }
            }
        }
    }
}
