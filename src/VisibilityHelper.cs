/*
 * Static visibility checks: a screen-bounds test for a point, a frustum test for renderer bounds,
 * a line-of-sight raycast, and a half-space facing test.
 */
using UnityEngine;

public static class VisibilityHelper
{
    public static bool IsInView(Camera cam, Vector3 targetPosition)
    {
        Vector3 point = cam.WorldToScreenPoint(targetPosition);
        if (point.z < 0) // it's screen space pos, if Z < 0 then pos is behind camera
        {
            return false;
        }

        // The screen edges count as inside. For example, x = -5 is off the left edge, while x = 0
        // is still in view.
        if (point.x < 0 || point.x > Screen.width || point.y < 0 || point.y > Screen.height)
        {
            return false;
        }

        return true; //in a camera view
    }

    public static bool IsInView(Camera cam, Renderer rend)
    {
        return CameraEx.IsObjectVisible(cam, rend);
    }

    public static bool IsViewBlocked(Vector3 fromPoint, GameObject toObject, Vector3 offset, LayerMask checkLayers)
    {
        RaycastHit raycastHitObj;

        Vector3 targetPos = toObject.transform.position + offset;

        // Any non-trigger hit on checkLayers between the two points counts as blocking, including
        // the target itself if it lies on those layers.
        if (Physics.Linecast(fromPoint, targetPos, out raycastHitObj, checkLayers, QueryTriggerInteraction.Ignore))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool IsInFont(GameObject fromObject, Vector3 toPoint)
    {
        // A positive dot product means the point is in the half-space ahead of the object. A point
        // exactly to the side gives 0, which counts as not in front.
        if (Vector3.Dot(toPoint - fromObject.transform.position, fromObject.transform.forward) > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
