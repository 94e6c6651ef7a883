/*
 * Exposes a Transform to look at.
 */
using UnityEngine;

namespace almost
{
    public interface ILookAtTarget
    {
        Transform LookAtTarget { get; }
    }
}
