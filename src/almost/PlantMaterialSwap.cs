/*
 * Rewrites the shared materials of every renderer under each listed prefab. Renderers with two or
 * more slots get opaque in slot 0 and transparent in slot 1, and single-slot renderers get
 * transparent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    public class PlantMaterialSwap : MonoBehaviour
    {
        public GameObject[] prefabs;
        public Material opaque, transparent;

        public void Swap()
        {
            foreach (GameObject go in prefabs)
            {
                List<Renderer> rends = go.GetComponentsInChildren<Renderer>().ToList();

                foreach (Renderer rend in rends)
                {
                    Debug.Log("Swapping rend " + rend.name);

                    // The array is edited and then assigned back at the end, which is what applies
                    // the change. Slots past index 1 keep their materials.
                    Material[] materials = rend.sharedMaterials;

                    if (materials.Count() > 1)
                    {
                        Debug.Log("Material " + opaque);
                        materials[0] = opaque;
                        materials[1] = transparent;
                    }
                    else
                    {
                        Debug.Log("Material " + transparent);
                        materials[0] = transparent;
                    }

                    rend.sharedMaterials = materials;
                }
            }
        }
    }
}
