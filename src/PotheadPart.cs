/*
 * Scales uniformly from 0 to 1 as progress crosses growRange; with range (0.2, 0.6), progress 0.4
 * gives 0.5.
 */
using UnityEngine;

public class PotheadPart : MonoBehaviour
{
    public Vector2 growRange;
    public void UpdateProgress(float progress)
    {
        transform.localScale= Vector3.one*Mathf.Clamp((progress - growRange.x) / (growRange.y - growRange.x),0,1);
    }
}
