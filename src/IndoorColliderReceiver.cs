/*
 * Feeds colliders into this particle system's trigger module. When enabled, it announces itself
 * through "GetIndoorCollider", and every collider sent back through "AssignIndoorCollider" is
 * added once.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;

public class IndoorColliderReceiver : MonoBehaviour
{
    public ParticleSystem particleSystem;
    List<Collider> assignedColliders = new List<Collider>();

    void Awake()
    {
        // Listening from Awake until OnDestroy lets colliders arrive even while this object is
        // disabled.
        EventHandler.RegisterEvent<Collider>("AssignIndoorCollider", AssignCollider);
    }

    void OnEnable()
    {
        EventHandler.ExecuteEvent<IndoorColliderReceiver>("GetIndoorCollider", this);
    }

    void OnDestroy()
    {
        EventHandler.UnregisterEvent<Collider>("AssignIndoorCollider", AssignCollider);
    }

    public void AssignCollider(Collider collider)
    {
        // The list keeps the trigger module from receiving the same collider twice when requests
        // repeat.
        if(!assignedColliders.Contains(collider))
        {
            assignedColliders.Add(collider);
            particleSystem.trigger.AddCollider(collider);
        }
    }
}
