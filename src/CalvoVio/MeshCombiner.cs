using UnityEngine;
using System.Collections.Generic;
using System;

namespace CalvoVio
{
/// <summary>
/// Merges skinned meshes that share one bone list into a single mesh on one renderer, with one
/// material and optional atlas UVs.
/// </summary>
public class MeshCombiner
{
    // Fast combine of the meshes, the vertex colors, and the UV maps.
    public static SkinnedMeshRenderer CombineFast(Transform baseBone, Material material, Transform[] bones, Mesh[] meshes, Rect[] rects = null)
    {
        SkinnedMeshRenderer skinnedMeshRenderer =
            new GameObject("Avatar", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        // The new renderer becomes a sibling of the root bone, at zero local offset and rotation.
        skinnedMeshRenderer.transform.parent = baseBone.parent;
        skinnedMeshRenderer.transform.localPosition = Vector3.zero;
        skinnedMeshRenderer.transform.localRotation = Quaternion.Euler(0, 0, 0);
        CombineFast(skinnedMeshRenderer, baseBone, material, bones, meshes, rects);
        return skinnedMeshRenderer;
    }

    public static void CombineFast(SkinnedMeshRenderer skinnedMeshRenderer,
        Transform baseBone, Material material,
        Transform[] bones, Mesh[] meshes, Rect[] uvs=null) 
    {
        // With no meshes the renderer is left untouched.
        if (meshes.Length == 0) return;

        CombineInstance[] combine = new CombineInstance[meshes.Length];
        // Only the first mesh's bindposes are used, so every mesh must be skinned to the same
        // bones in the same order as bones.
        Matrix4x4[] bindposes = meshes[0].bindposes;

        // Merge the meshes.
        for (int i = 0; i < meshes.Length; i++)
        {
            if (meshes[i] == null) continue;
            combine[i] = new CombineInstance();
            combine[i].transform = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(Vector3.zero), new Vector3(100, 100, 100));
            combine[i].mesh = meshes[i];
        }
        Mesh currentMesh = new Mesh();
        // Submeshes are merged into one so the single material covers the whole result.
        currentMesh.CombineMeshes(combine, true, false);
        currentMesh.bindposes = bindposes;

        // Update the bone indexes.
        BoneWeight[] boneWeights = currentMesh.boneWeights;
        Vector2[] uvMap = currentMesh.uv;
        // Store the blend shape names to the indexes.
        // Mesh combining does not support different blend shapes counts / indexes.
        Dictionary<string, int[]> blendShapes = new Dictionary<string, int[]>();
        // Running vertex offset: mesh i's vertices start at the sum of the vertex counts before
        // it.
        int startIndex = 0;
        for (int i = 0; i < meshes.Length; i++)
        {
            if (meshes[i] == null) continue;
            for (int j = 0; j < meshes[i].vertexCount; j++)
            {
                // i referrs to the mesh. See i>0 for the actual index check. The bone weights are recalculated based on the new bones.
                if (i > 0)
                {
                    // We are performing a fast sort where the index is a multiple of the number of vertices available.
                    boneWeights[startIndex + j].boneIndex0 -= bones.Length * i;
                    // Assumes mesh i's indices come out shifted by bones.Length * i. With 50
                    // bones, index 103 in the third mesh (i = 2) becomes 3.
                    boneWeights[startIndex + j].boneIndex1 -= bones.Length * i;
                    boneWeights[startIndex + j].boneIndex2 -= bones.Length * i;
                    boneWeights[startIndex + j].boneIndex3 -= bones.Length * i;
                }
                // The uvMap needs to be recalculated if rects are passed in.
                if(uvs != null)
                {
                    // Maps the UV into that mesh's atlas rect. With uv (0.5, 0.5) and rect x 0.5,
                    // y 0, w 0.5, h 0.5 the result is (0.75, 0.25). uvs needs one rect per mesh.
                    uvMap[startIndex + j] = new Vector2(uvMap[startIndex + j].x * uvs[i].width + uvs[i].x, 
                                                        uvMap[startIndex + j].y * uvs[i].height + uvs[i].y); 
                }
                
            }
            // Keep track of the blend shape names and weight indexes.
            startIndex += meshes[i].vertexCount;
            for (int j = 0; j < meshes[i].blendShapeCount; j++)
            {
                string blendShapeName = meshes[i].GetBlendShapeName(j);
                // Shapes with the same name in several meshes become one combined shape.
                if (!blendShapes.ContainsKey(blendShapeName)) {
                    blendShapes[blendShapeName] = new int[meshes.Length];
                }
                // Stored as j + 1 so that 0 means the mesh has no shape of this name.
                blendShapes[blendShapeName][i] = j + 1;
            }
        }

        // Transform the blend shapes to reflect the new mesh.
        Vector3[] vertices = null, normals = null, tangents = null;
        // The delta buffers are shared by all shapes. Each region is either overwritten or cleared
        // for every shape.
        if (blendShapes.Count > 0) {
            vertices = new Vector3[currentMesh.vertexCount];
            normals = new Vector3[currentMesh.vertexCount];
            tangents = new Vector3[currentMesh.vertexCount];
        }
        foreach (KeyValuePair<string, int[]> item in blendShapes)
        {
            startIndex = 0;
            for (int i = 0; i < meshes.Length; ++i)
            {
                if (meshes[i] == null) continue;
                int vertexCount = meshes[i].vertexCount;
                if (item.Value[i] == 0) {
                    // If the mesh doesn't contain the specified blend shape name then add a blank delta for the region.
                    Array.Clear(vertices, startIndex, vertexCount);
                    Array.Clear(normals, startIndex, vertexCount);
                    Array.Clear(tangents, startIndex, vertexCount);
                    startIndex += vertexCount;
                } else {
                    Vector3[] verticesDelta = new Vector3[vertexCount];
                    Vector3[] normalsDelta = new Vector3[vertexCount];
                    Vector3[] tangentsDelta = new Vector3[vertexCount];
                    // Find the last index (100%) of the blend shape. Some blend shapes will have multiple indexes.
                    int maxBlendShapeWeightIndex = meshes[i].GetBlendShapeFrameCount(item.Value[i] - 1) - 1;
                    meshes[i].GetBlendShapeFrameVertices(item.Value[i] - 1, maxBlendShapeWeightIndex, verticesDelta, normalsDelta, tangentsDelta);
                    Array.Copy(verticesDelta, 0, vertices, startIndex, vertexCount);
                    Array.Copy(normalsDelta, 0, normals, startIndex, vertexCount);
                    Array.Copy(tangentsDelta, 0, tangents, startIndex, vertexCount);
                    startIndex += vertexCount;
                }
            }
            currentMesh.AddBlendShapeFrame(item.Key, 1f, vertices, normals, tangents);
        }
        
        // If the meshes are using sprite sheets then UVs need to reflect that change.
        if (uvs != null) {
            currentMesh.uv = uvMap;
        }
        
        // Set the bone weights after the blend shapes are set.
        currentMesh.boneWeights = boneWeights;
        // The merged vertices have changed, so bounds are recomputed.
        currentMesh.RecalculateBounds();
        skinnedMeshRenderer.sharedMesh = currentMesh;
        skinnedMeshRenderer.sharedMaterial = material;
        skinnedMeshRenderer.bones = bones;
        skinnedMeshRenderer.rootBone = baseBone;
    }
}
}
