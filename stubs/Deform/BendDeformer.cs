// Stand-in for Deform's BendDeformer: a component that keeps its factor and bends nothing.
using UnityEngine;

namespace Deform
{
    public class BendDeformer : MonoBehaviour
    {
        public float Factor;
        public float Angle;
        public Transform Axis;
    }
}
