/*
 * Four movement directions: left, right, up and down.
 */
namespace UnityEngine.UI.Extensions
{
    public enum MovementDirection
    {
        Left,
        Right,
        Up,
        Down,
    }
}
