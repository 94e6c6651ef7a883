/*
 * Forwards each render of this water tile to a WaterBase, passing the tile's transform and the
 * camera drawing it. The WaterBase comes from the inspector field, or else from the parent, or
 * else from this object, and is looked up once at Start. ExecuteInEditMode makes this also run in
 * the editor.
 */
using Opsive.UltimateCharacterController.AddOns.Swimming;
using UnityEngine;
namespace Opsive.UltimateCharacterController.AddOns.Swimming.Demo
{
    [ExecuteInEditMode]
    public class WaterTile : MonoBehaviour
    {
        public WaterBase waterBase;
        public void Start()
        {
            AcquireComponents();
        }
        private void AcquireComponents()
        {
            // An inspector-assigned WaterBase is kept; the parent is searched before this object.
            if (!waterBase) {
                if (transform.parent) {
                    waterBase = transform.parent.GetComponent<WaterBase>();
                } else {
                    waterBase = transform.GetComponent<WaterBase>();
                }
            }
        }
        public void OnWillRenderObject()
        {
            // Without a WaterBase the render callback does nothing.
            if (waterBase) {
                waterBase.WaterTileBeingRendered(transform, UnityEngine.Camera.current);
            }
        }
    }
}
