/*
 * Base component for the UI color setters. It calls the virtual ApplyColor in Awake, and the
 * default ApplyColor leaves everything unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class ColorSetter : MonoBehaviour, IColorSetter
    {
        void Awake()
        {
            ApplyColor();
        }

        public virtual void ApplyColor()
        {
        }

    }
}
