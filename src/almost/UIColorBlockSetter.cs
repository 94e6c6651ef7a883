/*
 * Applies a shared colour block scheme to this object's Selectable once, in Awake; objects without
 * a Selectable are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class UIColorBlockSetter : MonoBehaviour
    {
        public ColorBlockScheme scheme;
        void Awake()
        {
            Selectable newImg = GetComponent<Selectable>();
            if (newImg)
            {
                newImg.colors = scheme.colors;
            }
        }
    }
}
