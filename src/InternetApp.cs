using UnityEngine;

/// <summary>
/// Empty MonoBehaviour apart from an unused Update.
/// </summary>
public class InternetApp : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {

    }
}
