/*
 * Parents this object and gives it a local scale that cancels the parent's scale, which OnGrow
 * then multiplies by a fraction.
 */
using UnityEngine;

public class Grow : MonoBehaviour
{
    private Transform parent;
    public Vector3 scale;

    public void SetScale(Transform myParent, Vector3 parentScale, Vector3 myScale)
    {
        parent = myParent;
        transform.parent = parent;

        

        CalculateScaleOffset(parentScale, myScale);
    }

    private void CalculateScaleOffset(Vector3 parentScale, Vector3 myScale)
    {
        scale = myScale;
        // Divides per axis, e.g. myScale 1 under parentScale 2 stores 0.5, keeping a world size of
        // 1.
        scale.x *= 1 / parentScale.x;
        scale.y *= 1 / parentScale.y;
        scale.z *= 1 / parentScale.z;
        transform.localScale = scale;



    }

    

    public void OnGrow(float percent)
    {
        // percent is a fraction of the base scale: 0.5 halves it, 1 restores it.
        transform.localScale = scale * percent;
    }
}
