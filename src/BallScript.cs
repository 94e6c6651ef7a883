/*
 * Applies a fixed upward impulse of 10 to this object's Rigidbody each time the global
 * "BounceBalls" event fires, listening from Awake until destroyed.
 */
using Opsive.Shared.Events;
using UnityEngine;

public class BallScript : MonoBehaviour
{
    private Rigidbody rigidbody;
    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        EventHandler.RegisterEvent("BounceBalls", Bounce);
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent("BounceBalls", Bounce);
    }

    private void Bounce()
    {
        Debug.Log("Bouncing ball");
        rigidbody.AddForce(Vector3.up * 10, ForceMode.Impulse);
    }
}
