/*
 * Turns a character's separate skinned meshes into an LODGroup and then removes this component.
 * The meshes are merged into one renderer, and one child is built from it per lodQuality entry:
 * LOD0 shares the merged mesh and the rest use simplified copies. It runs from Awake when
 * isRuntime is set, or when MakeLOD is called directly.
 */
using UnityEngine;
using MTAssets.SkinnedMeshCombiner;
using UnityMeshSimplifier;

public class RuntimeLOD : MonoBehaviour
{
    /// <summary>
    /// Indexed like the LOD levels; entry 0 is never read because LOD0 uses the merged mesh, and
    /// each later entry is the quality passed to MeshSimplifier.SimplifyMesh.
    /// </summary>
    public float[] lodQuality;
    /// <summary>
    /// transitionHeights[h] sets LOD h's screen-relative height, so neither array may be longer
    /// than the group's LOD array.
    /// </summary>
    public float[] transitionHeights;
    public bool isRuntime;

    void Awake()
    {
        if (isRuntime)
            MakeLOD(null);
    }

    public void MakeLOD(string meshSavePath)
    {
        UnityEngine.LODGroup group = gameObject.AddComponent<UnityEngine.LODGroup>();
        group.fadeMode = LODFadeMode.None;
        SkinnedMeshRenderer[] smRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        // The LOD array is edited in place through the loops below and only takes effect when
        // written back by SetLODs.
        LOD[] lod = group.GetLODs();
        for (int h = 0; h < transitionHeights.Length; h++)
        {
            lod[h].screenRelativeTransitionHeight = transitionHeights[h];
        }

        foreach (SkinnedMeshRenderer renderer in smRenderers)
        {
            if (renderer != null && renderer.sharedMesh != null)
            {
                if (renderer.sharedMesh.blendShapeCount > 0)
                {
                    if (renderer.transform.localPosition != Vector3.zero || renderer.transform.localEulerAngles != Vector3.zero)
                    {
                        renderer.transform.localPosition = Vector3.zero;
                        renderer.transform.localEulerAngles = Vector3.zero;
                    }
                        
                }
            }
        }

        SkinnedMeshCombiner combiner = gameObject.AddComponent<SkinnedMeshCombiner>();
        combiner.mergeMethod = SkinnedMeshCombiner.MergeMethod.OneMeshPerMaterial;
        combiner.oneMeshPerMaterialParams.mergeOnlyEqualRootBones = false;
        combiner.blendShapesSupport = SkinnedMeshCombiner.BlendShapesSupport.FullSupport;
        combiner.rootBoneToUse = SkinnedMeshCombiner.RootBoneToUse.Automatic;
        combiner.nameOfThisMerge = "LOD0";
        combiner.saveDataInAssets = false;
        combiner.savePrefabOfMerge = false;

        //          Start combine process
        combiner.CombineMeshes();
        SkinnedMeshRenderer highMesh = combiner.GetCombinedMeshSkinnedMeshRenderer();
        int materialCount = combiner.materialCount;
        DestroyImmediate(combiner);

        // The source objects are destroyed immediately, so from here on smRenderers holds only
        // destroyed references.
        foreach (SkinnedMeshRenderer renderer in smRenderers)
        {
            DestroyImmediate(renderer.gameObject);
        }

        for (int i = 0; i < lodQuality.Length; i++)
        {
            GameObject obj = new GameObject("LOD" + i);
            obj.transform.parent = gameObject.transform;
            SkinnedMeshRenderer smr = obj.AddComponent<SkinnedMeshRenderer>();
            Debug.Log("Combined mesh Materials " + highMesh.sharedMaterials.Length);
            smr.sharedMaterials = highMesh.sharedMaterials;
            smr.shadowCastingMode = highMesh.shadowCastingMode;
            smr.receiveShadows = highMesh.receiveShadows;
            if (i == 0)
            {
                smr.sharedMesh = highMesh.sharedMesh;
            }
            else
            {
                smr.sharedMesh = GetSimplifiedMesh(highMesh.sharedMesh, lodQuality[i]);
            }
            smr.bones = highMesh.bones;
            // Every level shares the merged renderer's bones and bindposes, so all levels deform
            // with the same skeleton.
            smr.sharedMesh.bindposes = highMesh.sharedMesh.bindposes;
            smr.sharedMesh.RecalculateBounds();
            lod[i].renderers = new Renderer[] {smr};
        }

        group.SetLODs(lod);
        group.RecalculateBounds();

        Animator anim = GetComponent<Animator>();
        anim.enabled = true;
        anim.Rebind();

        // Only the merged renderer's GameObject is destroyed; its mesh stays referenced by LOD0.
        // Destroying this component last means MakeLOD cannot run again on it.
        DestroyImmediate(highMesh.gameObject);

        DestroyImmediate(this);
    }

    private Mesh GetSimplifiedMesh(Mesh sourceMesh, float quality)
    {
        MeshSimplifier meshSimplifier = new MeshSimplifier();
        meshSimplifier.Initialize(sourceMesh);
        meshSimplifier.SimplifyMesh(quality);
        return meshSimplifier.ToMesh();
    }
}
