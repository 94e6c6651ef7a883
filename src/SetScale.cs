/*
 * On Awake sets a uniform local scale from one number, e.g. 2 gives (2, 2, 2).
 */
using UnityEngine;

public class SetScale : MonoBehaviour
{
    public float scale;

    private void Awake()
    {
        transform.localScale = Vector3.one * scale;
    }
}
