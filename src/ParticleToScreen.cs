/*
 * On enable, scales the particle shape to screen size plus 200, so 1920×1080 becomes 2120×1280,
 * then plays.
 */
using UnityEngine;

public class ParticleToScreen : MonoBehaviour
{
    void OnEnable()
    {
        var part = GetComponent<ParticleSystem>();
        var shape = part.shape;
        shape.scale = new Vector3((Screen.width)+200,(Screen.height)+200,1);
        part.Play();
    }
}
