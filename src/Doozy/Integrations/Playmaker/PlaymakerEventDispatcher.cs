using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Doozy.Integrations.Playmaker
{
    /// <summary>
    /// Has no members; it only gives the integration a component type that can be added to objects.
    /// </summary>
    public class PlaymakerEventDispatcher : MonoBehaviour
    {
    }
}
