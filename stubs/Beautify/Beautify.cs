// Stand-in for the Beautify image effect: a component that keeps its settings and draws nothing.
using UnityEngine;

namespace BeautifyEffect
{
    public class Beautify : MonoBehaviour
    {
        public float saturate = 1f;
        public float bloomIntensity = 1f;
        public float anamorphicFlaresIntensity = 1f;
        public bool bloom, anamorphicFlares;
    }
}
