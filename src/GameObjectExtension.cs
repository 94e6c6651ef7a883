/*
 * Assigns a layer to an object and, by default, to all of its descendants.
 */
using UnityEngine;

public static class GameObjectExtension {
    public static void SetLayer(this GameObject parent, LayerMask layer, bool includeChildren = true) {
        parent.layer = layer;

        if (includeChildren) {
            // The true argument includes inactive children. The result also contains the parent's
            // own Transform.
            foreach (Transform trans in parent.transform.GetComponentsInChildren<Transform>(true)) {
                trans.gameObject.layer = layer;
            }
        }
    }
}
