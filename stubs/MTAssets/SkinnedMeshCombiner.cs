// Stand-in for MT Assets' Skinned Mesh Combiner: CombineMeshes makes a child with one skinned renderer holding the source renderers' materials and bones; no vertices are merged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MTAssets.SkinnedMeshCombiner
{
    public class SkinnedMeshCombiner : MonoBehaviour
    {
        public enum MergeMethod { OneMeshPerMaterial, AllInOne, JustMaterialColors, OnlyAnima2dMeshes }
        public enum BlendShapesSupport { Disabled, FullSupport }
        public enum RootBoneToUse { Automatic, Manual }

        [Serializable]
        public class OneMeshPerMaterialParams
        {
            public bool mergeOnlyEqualRootBones = true;
        }

        public MergeMethod mergeMethod;
        public BlendShapesSupport blendShapesSupport;
        public RootBoneToUse rootBoneToUse;
        public OneMeshPerMaterialParams oneMeshPerMaterialParams = new OneMeshPerMaterialParams();
        public string nameOfThisMerge = "Combined Meshes";
        public bool saveDataInAssets, savePrefabOfMerge;
        public int materialCount { get; private set; }
        SkinnedMeshRenderer combined;

        public bool isMeshesCombined() => combined != null;

        public void CombineMeshes()
        {
            if (combined != null) return;
            var sources = GetComponentsInChildren<SkinnedMeshRenderer>(true);
            var go = new GameObject(nameOfThisMerge);
            go.transform.SetParent(transform, false);
            combined = go.AddComponent<SkinnedMeshRenderer>();
            var materials = sources.SelectMany(r => r.sharedMaterials ?? new Material[0]).Where(m => m != null).Distinct().ToArray();
            combined.sharedMaterials = materials;
            combined.bones = sources.SelectMany(r => r.bones ?? new Transform[0]).Distinct().ToArray();
            // The new mesh has no vertices, so the combined renderer draws nothing, while the
            // asset's merge builds a mesh from the source renderers.
            combined.sharedMesh = new Mesh { name = nameOfThisMerge };
            materialCount = materials.Length;
        }

        public SkinnedMeshRenderer GetCombinedMeshSkinnedMeshRenderer() => combined;

        public void UndoMerge()
        {
            if (combined != null) Destroy(combined.gameObject);
            combined = null;
            materialCount = 0;
        }
    }
}
