// Stand-in for the Kuwahara filter's anisotropic effect: a component that keeps its radii and draws nothing.
using UnityEngine;

namespace KuwaharaFilter
{
    public class AnisotropicKuwaharaEffect : MonoBehaviour
    {
        public int GaussRadius = 2;
        public int KuwaharaRadius = 6;
    }
}
