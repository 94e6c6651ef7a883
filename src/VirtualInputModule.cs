using UnityEngine;
using UnityEngine.EventSystems;

public class VirtualInputModule : StandaloneInputModule
{
    public CursorLockMode CursorLockMode = CursorLockMode.Locked;

    /// <summary>
    /// VirtualBaseInput must be on this GameObject; it is set before base.Start so every pointer
    /// read uses the remapped position.
    /// </summary>
    protected override void Start()
    {
        // Replace the Input module by our new class
        inputOverride = GetComponent<VirtualBaseInput>();
        base.Start();
    }

    public override void Process()
    {
        // The cursor lock gets reset when the scene starts again, so we need to fix this here.
        UnityEngine.Cursor.lockState = CursorLockMode.Confined;

        // Call the regular processing loop
        base.Process();

        // Check whether any object is being dragged. In that case we'll unlock the cursor 
        // so the user can drop the object where they want.
        var unlockCursor = false;
        // While any pointer drags, the Confined state set above stays; otherwise the inspector
        // lock mode replaces it.
        foreach (var pointerEventData in this.m_PointerData.Values)
        {
            if (!pointerEventData.dragging) continue;
            unlockCursor = true;
            break;
        }

        // Unlock the cursor if needed, using the lock state given in the inspector
        // Generally we should always lock the cursor in our games.
        if (!unlockCursor)
        {
            UnityEngine.Cursor.lockState = CursorLockMode;
        }
    }
}
