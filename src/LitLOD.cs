using UnityEngine;

public static class CameraEx
{
    public static bool IsObjectVisible(this Camera @this, Renderer renderer)
    {
        // Tests the renderer's bounds box, so partial overlap counts and occlusion is ignored.
        return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(@this), renderer.bounds);
    }
}

public class LitLOD : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
