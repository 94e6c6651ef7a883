// Stand-in for Opsive's swimming add-on (Swim, Drown, WaterBase): swim keeps the water surface height; nothing is simulated.
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace Opsive.UltimateCharacterController.AddOns.Swimming
{
    public class Swim : Ability
    {
        public float WaterSurfaceHeight { get; private set; }
        public void SetWaterSurfacePosition(float height) => WaterSurfaceHeight = height;
        public void SetWaterSurfacePosition(Vector3 position) => WaterSurfaceHeight = position.y;
    }

    public class Drown : Ability { }

    public class WaterBase : MonoBehaviour
    {
        public virtual void WaterTileBeingRendered(Transform tile, UnityEngine.Camera camera) { }
    }
}
