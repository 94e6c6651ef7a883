// Stand-in for Unity's Mesh, MeshFilter, CombineInstance, BoneWeight, LOD/LODGroup and ReflectionProbe: geometry and settings kept as data; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Mesh : Object
    {
        class BlendShape { public string name; public List<(float weight, Vector3[] dv, Vector3[] dn, Vector3[] dt)> frames = new List<(float, Vector3[], Vector3[], Vector3[])>(); }
        readonly List<BlendShape> shapes = new List<BlendShape>();
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Mesh() { name = ""; }
        /// <summary>
        /// The array is stored and handed back as is, so later edits to it change the mesh; Unity
        /// copies mesh arrays on every get and set.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        public int subMeshCount { get => subMeshes.Count; set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); if (value < subMeshes.Count) subMeshes.RemoveRange(value, subMeshes.Count - value); } }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        public int blendShapeCount => shapes.Count;
        public string GetBlendShapeName(int shapeIndex) => shapes[shapeIndex].name;
        public int GetBlendShapeIndex(string blendShapeName) => shapes.FindIndex(s => s.name == blendShapeName);
        public int GetBlendShapeFrameCount(int shapeIndex) => shapes[shapeIndex].frames.Count;
        public float GetBlendShapeFrameWeight(int shapeIndex, int frameIndex) => shapes[shapeIndex].frames[frameIndex].weight;
        /// <summary>
        /// The shorter of the two lengths is copied without a length check, and a null array is
        /// skipped; Unity requires each array given to hold vertexCount entries.
        /// </summary>
        public void GetBlendShapeFrameVertices(int shapeIndex, int frameIndex, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            var f = shapes[shapeIndex].frames[frameIndex];
            Copy(f.dv, deltaVertices); Copy(f.dn, deltaNormals); Copy(f.dt, deltaTangents);
        }
        static void Copy(Vector3[] from, Vector3[] to) { if (from != null && to != null) System.Array.Copy(from, to, System.Math.Min(from.Length, to.Length)); }
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            var s = shapes.FirstOrDefault(x => x.name == shapeName);
            if (s == null) shapes.Add(s = new BlendShape { name = shapeName });
            s.frames.Add((frameWeight, (Vector3[])deltaVertices?.Clone(), (Vector3[])deltaNormals?.Clone(), (Vector3[])deltaTangents?.Clone()));
        }

        public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) => CombineMeshes(combine, mergeSubMeshes, true);
        /// <summary>
        /// hasLightmapData is ignored, and no normals or tangents are merged, because this stub
        /// keeps none.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices, bool hasLightmapData = false)
        {
            var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var cols = new List<Color>(); var weights = new List<BoneWeight>(); var subs = new List<int[]>();
            foreach (var ci in combine)
            {
                var m = ci.mesh;
                if (m == null) continue;
                int offset = verts.Count, n = m.vertices.Length;
                verts.AddRange(useMatrices ? m.vertices.Select(v => ci.transform.MultiplyPoint3x4(v)) : m.vertices);
                uvs.AddRange(m.uv.Length == n ? m.uv : new Vector2[n]);
                cols.AddRange(m.colors.Length == n ? m.colors : Enumerable.Repeat(Color.white, n));
                weights.AddRange(m.boneWeights.Length == n ? m.boneWeights : new BoneWeight[n]);
                subs.Add(m.subMeshes[System.Math.Min(ci.subMeshIndex, m.subMeshes.Count - 1)].Select(i => i + offset).ToArray());
            }
            vertices = verts.ToArray(); uv = uvs.ToArray(); colors = cols.ToArray(); boneWeights = weights.ToArray();
            subMeshes = mergeSubMeshes ? new List<int[]> { subs.SelectMany(s => s).ToArray() } : subs.Count > 0 ? subs : new List<int[]> { new int[0] };
            RecalculateBounds();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Unity duplicates a shared mesh the first time mesh is read; here the same object as
        /// sharedMesh comes back.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public enum LODFadeMode { None, CrossFade, SpeedTree }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers) { this.screenRelativeTransitionHeight = screenRelativeTransitionHeight; this.renderers = renderers; fadeTransitionWidth = 0f; }
    }

    public class LODGroup : Component
    {
        [SerializeField] LOD[] lods = new LOD[0];
        public bool enabled { get; set; } = true;
        public float size { get; set; } = 1f;
        public LODFadeMode fadeMode { get; set; }
        public int ForcedLOD { get; private set; } = -1;
        public LOD[] GetLODs() => (LOD[])lods.Clone();
        public void SetLODs(LOD[] value) => lods = (LOD[])value.Clone();
        /// <summary>
        /// Unity recomputes size and reference point from the renderers; here nothing changes.
        /// </summary>
        public void RecalculateBounds() { }
        public void ForceLOD(int index) => ForcedLOD = index;
    }

    public class ReflectionProbe : Behaviour
    {
        public int RenderCount { get; private set; }
        /// <summary>
        /// Unity schedules a probe render and returns its id; here only a counter goes up.
        /// </summary>
        public int RenderProbe() => ++RenderCount;
    }
}
