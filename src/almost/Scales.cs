/*
 * Holds the parent's scale and the object's own scale as float3 values, plus a percent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace almost
{
    public struct Scales
    {
        public Unity.Mathematics.float3 parentScale;
        public Unity.Mathematics.float3 myScale;

        public float percent;
    }
}
