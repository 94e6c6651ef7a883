// Stand-in for Unity's GeometryUtility: a camera's six frustum planes (normals inward) and the plane/box test, as plain maths.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var planes = new Plane[6];
            float n = camera.nearClipPlane, f = camera.farClipPlane;
            Vector3 N(float x, float y) => camera.ViewportToWorldPoint(new Vector3(x, y, n));
            Vector3 F(float x, float y) => camera.ViewportToWorldPoint(new Vector3(x, y, f));
            var inside = camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, (n + f) * 0.5f));
            Plane Facing(Plane p) => p.GetSide(inside) ? p : p.flipped;
            planes[0] = Facing(new Plane(N(0, 0), F(0, 0), F(0, 1)));
            planes[1] = Facing(new Plane(N(1, 0), F(1, 0), F(1, 1)));
            planes[2] = Facing(new Plane(N(0, 0), F(0, 0), F(1, 0)));
            planes[3] = Facing(new Plane(N(0, 1), F(0, 1), F(1, 1)));
            planes[4] = new Plane(camera.transform.forward, N(0.5f, 0.5f));
            planes[5] = new Plane(-camera.transform.forward, F(0.5f, 0.5f));
            return planes;
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var c = bounds.center; var e = bounds.extents; var nrm = p.normal;
                float r = e.x * Mathf.Abs(nrm.x) + e.y * Mathf.Abs(nrm.y) + e.z * Mathf.Abs(nrm.z);
                if (p.GetDistanceToPoint(c) + r < 0f) return false;
            }
            return true;
        }
    }
}
