/*
 * Three movement bound behaviours: Unrestricted, Elastic and Clamped.
 */
namespace UnityEngine.UI.Extensions
{
    public enum MovementType
    {
        Unrestricted,
        Elastic,
        Clamped,
    }
}
