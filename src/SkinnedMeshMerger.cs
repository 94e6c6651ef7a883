/*
 * Merges several skinned mesh renderers into one renderer on this object, with a single submesh
 * and material. Bone weights are remapped onto one bone list. Either each renderer's bones are
 * concatenated with an index offset or, when rootBoneCombine is set, bones are looked up by name
 * under it. Blend shapes are rebuilt by appending each mesh's per-vertex deltas in the same order
 * CombineMeshes lays out vertices. The object is moved to the origin with no rotation during the
 * build and put back afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System.Linq;
using MTAssets.SkinnedMeshCombiner;

public class SkinnedMeshMerger : MonoBehaviour
{

    /// <summary>
    /// One frame of one blend shape. Its delta lists grow by each source mesh's vertex count in
    /// turn, so they end up as long as the combined mesh and line up with its vertex order.
    /// </summary>
    class BlendShapeFrame
    {
        public string name;
        public float weight;
        public List<Vector3> deltaVertices = new List<Vector3>();
        public List<Vector3> deltaNormals = new List<Vector3>();
        public List<Vector3> deltaTangents = new List<Vector3>();
    }

    /// <summary>
    /// Source renderers; when empty they are taken from the children, which include any renderer on
    /// this object itself.
    /// </summary>
    public SkinnedMeshRenderer[] smRenderers;
    public LODGroup lod;
    public int bakeToLOD;
    public Bounds boundsOverride;
    /// <summary>
    /// When set, every Transform under it, itself included, becomes the merged bone list, and bone
    /// weights are matched by bone name.
    /// </summary>
    public Transform rootBoneCombine;
    public bool ignoreBlendshapes;

    /// <summary>
    /// Scratch buffers refilled for each mesh and frame; zeros are left where a mesh has no
    /// matching shape.
    /// </summary>
    private Vector3[] deltaVertices;
    private Vector3[] deltaNormals;
    private Vector3[] deltaTangents;
    private BoneWeight[] meshBoneweight;

    private List<List<BlendShapeFrame>> blendFrames = new List<List<BlendShapeFrame>>();
    private List<BoneWeight> boneWeights = new List<BoneWeight>();
    private List<CombineInstance> combineInstances = new List<CombineInstance>();

    private bool runInAwakeInstead = true;

    [ContextMenu("Merge Meshes")]
    public SkinnedMeshRenderer GetCombinedMesh()
    {
        Animator anim = GetComponent<Animator>();

        if (anim)
            anim.enabled = false;

        if (smRenderers == null || smRenderers.Length == 0)
            smRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        bool useBlendShapes = !ignoreBlendshapes;
        Vector3 cachePos = transform.position;
        Quaternion cacheRot = transform.rotation;

        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        List<Transform> combineBones = new List<Transform>();

        boneWeights.Clear();
        combineInstances.Clear();
        // Only the first renderer's material is used, since CombineMeshes below merges everything
        // into one submesh.
        Material combinedMesh = smRenderers[0].sharedMaterial;
        // This sums submesh counts, not vertices; it only sizes vertsPerInstance, which is indexed
        // by renderer.
        int vertexCount = 0;

        for (int i = 0; i < smRenderers.Length; i++)
        {
            if (!smRenderers[i].gameObject.activeSelf)
            {
                // Destroy is deferred, so the object is still present and still inactive when the
                // filter below drops it.
                Destroy(smRenderers[i].gameObject);
            }
            else
            {
                vertexCount += smRenderers[i].sharedMesh.subMeshCount;
            }
        }

        smRenderers = smRenderers.Where(x => x.gameObject.activeSelf).ToArray();

        int[] vertsPerInstance = new int[vertexCount];
        int boneOffset = 0;
        Dictionary<string, int> boneIDs = new Dictionary<string, int>();
        List<Transform> rootBoneChildren = new List<Transform>();

        if (rootBoneCombine != null)
        {
            rootBoneChildren = rootBoneCombine.GetComponentsInChildren<Transform>().ToList();
            for (int bo = 0; bo < rootBoneChildren.Count; bo++)
            {
                // Dictionary.Add throws if two transforms under the root bone share a name.
                boneIDs.Add(rootBoneChildren[bo].name, bo);
            }
        }

        blendFrames.Clear(); // gather blend shape data from source meshes
        ShadowCastingMode shadowCastingMode = smRenderers[0].shadowCastingMode;
        bool receiveShadows = smRenderers[0].receiveShadows;
        SkinnedMeshRenderer smrCache = smRenderers[0];
        // The first renderer fixes the blend shape list: its count, its names and, because
        // blendFrames fills while i is 0, each shape's frame count and weights.
        int blendShapeCount = smrCache.sharedMesh.blendShapeCount;
        for (int i = 0; i < smRenderers.Length; i++)
        {
            SkinnedMeshRenderer smr = smRenderers[i];
            Mesh sharedMesh = smr.sharedMesh;

            // A later mesh with some, but fewer, shapes than the first is matched by shape name
            // instead of index. Example: the first mesh has 5 shapes and the second has 2, so the
            // second's shapes are found by name and the rest get zeros. A mesh with 0 shapes keeps
            // l = j, but frameCount1 becomes 0, so it contributes zeros.
            bool isBase = i >= 1 && sharedMesh.blendShapeCount > 0 && sharedMesh.blendShapeCount < blendShapeCount;
            for (int j = 0; j < blendShapeCount && useBlendShapes; j++)
            {
                if (blendFrames.Count == j)
                {
                    string name = smrCache.sharedMesh.GetBlendShapeName(j);
                    int frameCount = sharedMesh.GetBlendShapeFrameCount(j);
                    blendFrames.Add(new List<BlendShapeFrame>());
                    for (int k = 0; k < frameCount; ++k)
                    {
                        BlendShapeFrame frame = new BlendShapeFrame();
                        frame.name = name;
                        frame.weight = sharedMesh.GetBlendShapeFrameWeight(j, k);
                        blendFrames[j].Add(frame);
                    }
                }

                for (int k = 0; k < blendFrames[j].Count; ++k)
                {

                    deltaVertices = new Vector3[sharedMesh.vertexCount];
                    deltaNormals = new Vector3[sharedMesh.vertexCount];
                    deltaTangents = new Vector3[sharedMesh.vertexCount];

                    int l = j;
                    if (isBase)
                    { //we're dealing with a mesh that isn't basis and has a non-standard number of blendshapes
                        l = -1;
                        if (sharedMesh.blendShapeCount > 0)
                        {
                            string bsName1 = blendFrames[j][0].name;
                            for (int q = 0; q < sharedMesh.blendShapeCount; q++)
                            {
                                if (sharedMesh.GetBlendShapeName(q) == bsName1)
                                {
                                    l = q;
                                    break;
                                }
                            }
                        }
                    }

                    // Guards the lookup: a mesh with fewer frames for this shape than the first
                    // mesh contributes zeros for the extra frames.
                    int frameCount1 = l > -1 && sharedMesh.blendShapeCount > l ? sharedMesh.GetBlendShapeFrameCount(l) : 0;
                    if (l >= 0 && k < frameCount1)
                    {
                        sharedMesh.GetBlendShapeFrameVertices(l, k, deltaVertices, deltaNormals, deltaTangents);
                    }

                    BlendShapeFrame frame = blendFrames[j][k];
                    frame.deltaVertices.AddRange(deltaVertices);
                    frame.deltaNormals.AddRange(deltaNormals);
                    frame.deltaTangents.AddRange(deltaTangents);
                }
            }
            meshBoneweight = smr.sharedMesh.boneWeights;

            Transform[] smRendererBones = smr.bones;
            // Without a root bone, bones are concatenated per renderer, so indices shift by the
            // bone count of earlier renderers: 30 earlier bones and index 4 give 34. With a root
            // bone, indices map by name, and a bone missing under it throws KeyNotFoundException.
            foreach (var bw in meshBoneweight)
            {
                var bwCache = bw;
                if (boneIDs.Count == 0)
                {
                    bwCache.boneIndex0 += boneOffset;
                    bwCache.boneIndex1 += boneOffset;
                    bwCache.boneIndex2 += boneOffset;
                    bwCache.boneIndex3 += boneOffset;
                }
                else
                {
                    bwCache.boneIndex0 = boneIDs[smRendererBones[bwCache.boneIndex0].name];
                    bwCache.boneIndex1 = boneIDs[smRendererBones[bwCache.boneIndex1].name];
                    bwCache.boneIndex2 = boneIDs[smRendererBones[bwCache.boneIndex2].name];
                    bwCache.boneIndex3 = boneIDs[smRendererBones[bwCache.boneIndex3].name];
                }

                boneWeights.Add(bwCache);
            }

            boneOffset += smr.bones.Length;

            if (boneIDs.Count == 0)
            {
                foreach (Transform b in smr.bones)
                {
                    combineBones.Add(b);
                }
            }

            CombineInstance ci = new CombineInstance();
            ci.mesh = smr.sharedMesh;
            vertsPerInstance[i] = ci.mesh.vertexCount;
            // Places each source mesh in this object's local space, the same space the bindposes
            // below are built in.
            ci.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
            combineInstances.Add(ci);
        }


        // Bindposes come from the bones' current pose, so the pose at merge time becomes the
        // merged mesh's bind pose.
        List<Matrix4x4> binds = new List<Matrix4x4>();
        if (rootBoneChildren.Count > 0)
            combineBones = rootBoneChildren;
        for (int i = 0; i < combineBones.Count; i++)
        {
            binds.Add(combineBones[i].worldToLocalMatrix * transform.localToWorldMatrix);
        }

        Mesh smrMesh = new Mesh();
        // Merges into one submesh with matrices applied; vertices follow combineInstances order,
        // the same order in which the blend shape deltas were appended.
        smrMesh.CombineMeshes(combineInstances.ToArray(), true, true);

        for (int frameIndex = 0; frameIndex < blendFrames.Count; frameIndex++)
        { // build combined blend shape frames
            for (int j = 0; j < blendFrames[frameIndex].Count; ++j)
            {
                BlendShapeFrame frame = blendFrames[frameIndex][j];
                smrMesh.AddBlendShapeFrame(frame.name, frame.weight, frame.deltaVertices.ToArray(), frame.deltaNormals.ToArray(), frame.deltaTangents.ToArray());
            }
        }

        SkinnedMeshRenderer finalSMR = GetComponent<SkinnedMeshRenderer>();
        if (finalSMR == null)
            finalSMR = gameObject.AddComponent<SkinnedMeshRenderer>();

        finalSMR.sharedMesh = smrMesh;

        Mesh cache = finalSMR.sharedMesh;
        finalSMR.sharedMesh = cache;

        finalSMR.shadowCastingMode = shadowCastingMode;
        finalSMR.receiveShadows = receiveShadows;
        finalSMR.sharedMaterial = combinedMesh;
        // Bones, bone weights and bindposes must stay index-aligned, because the weights refer to
        // positions in combineBones.
        finalSMR.bones = combineBones.ToArray();
        finalSMR.sharedMesh.boneWeights = boneWeights.ToArray();
        finalSMR.sharedMesh.bindposes = binds.ToArray();
        finalSMR.sharedMesh.RecalculateBounds();

        transform.position = cachePos;
        transform.rotation = cacheRot;

        return finalSMR;
    }

    /// <summary>
    /// Passes the bones and root bone of the first renderer found on this object or its children,
    /// with the meshes of smRenderers, to MeshCombiner.CombineFast; smRenderers must already be
    /// filled.
    /// </summary>
    public void ComineMesh()
    {
        SkinnedMeshRenderer smr = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

        Transform[] oldBones = smr.bones;
        Transform oldRootBone = smr.rootBone;

        List<Mesh> meshesToCombine = new List<Mesh>();
        foreach(SkinnedMeshRenderer s in smRenderers)
        {
            meshesToCombine.Add(s.sharedMesh);
        }

        CalvoVio.MeshCombiner.CombineFast(oldRootBone, null, oldBones, meshesToCombine.ToArray(), null);
    }

}
