using UnityEngine;

namespace almost
{
    /// <summary>
    /// A pooled projectile that looks like the item it was loaded with: InitProjectile copies the
    /// item prefab's mesh and materials onto the projectile's own renderer.
    /// </summary>
    public class CustomProjectile : MonoBehaviour
    {
        public MeshFilter meshFilter;
        public MeshRenderer meshRenderer;

        public void InitProjectile(GameObject prefab)
        {
            if (prefab == null)
                return;
            if (meshFilter == null)
                meshFilter = GetComponentInChildren<MeshFilter>();
            if (meshRenderer == null)
                meshRenderer = GetComponentInChildren<MeshRenderer>();
            MeshFilter sourceFilter = prefab.GetComponentInChildren<MeshFilter>();
            MeshRenderer sourceRenderer = prefab.GetComponentInChildren<MeshRenderer>();
            if (meshFilter != null && sourceFilter != null)
                meshFilter.sharedMesh = sourceFilter.sharedMesh;
            if (meshRenderer != null && sourceRenderer != null)
                meshRenderer.sharedMaterials = sourceRenderer.sharedMaterials;
        }
    }
}
