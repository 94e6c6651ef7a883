// Stand-in for Opsive's UCC utility helpers: MathUtility's rotation maths and UnityEngineUtility.FindCamera.
using UnityEngine;

namespace Opsive.UltimateCharacterController.Utility
{
    public static class MathUtility
    {
        public static Vector3 TransformDirection(Vector3 direction, Quaternion rotation) => rotation * direction;
        public static Vector3 InverseTransformDirection(Vector3 direction, Quaternion rotation) => Quaternion.Inverse(rotation) * direction;
        public static Vector3 TransformPoint(Vector3 worldPosition, Quaternion rotation, Vector3 localPosition) => worldPosition + rotation * localPosition;
        public static Vector3 InverseTransformPoint(Vector3 worldPosition, Quaternion rotation, Vector3 position) => Quaternion.Inverse(rotation) * (position - worldPosition);
        public static float ClampInnerAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            else if (angle < -180f) angle += 360f;
            return angle;
        }
        public static float ClampAngle(float angle) { angle %= 360f; return angle < 0f ? angle + 360f : angle; }
    }

    public static class UnityEngineUtility
    {
        /// <summary>
        /// The character argument is ignored and Camera.main is returned as it is; Opsive's
        /// FindCamera looks for a camera whose camera controller follows that character.
        /// </summary>
        public static UnityEngine.Camera FindCamera(GameObject character) => UnityEngine.Camera.main;
    }
}
