// Stand-in for UnityMeshSimplifier's MeshSimplifier: keeps the source mesh and the quality asked; ToMesh gives a copy of the source, not reduced.
using UnityEngine;

namespace UnityMeshSimplifier
{
    public class MeshSimplifier
    {
        Mesh source;
        public float Quality { get; private set; } = 1f;

        public void Initialize(Mesh mesh) => source = mesh;
        public void SimplifyMesh(float quality) => Quality = Mathf.Clamp01(quality);
        public Mesh ToMesh() => source != null ? Object.Instantiate(source) : new Mesh();
    }
}
