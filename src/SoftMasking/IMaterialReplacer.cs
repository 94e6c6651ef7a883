/*
 * Contract for objects that swap a material for a replacement, ranked by an integer order.
 */
using UnityEngine;

namespace SoftMasking
{
    public interface IMaterialReplacer
    {
        int order { get; }

        Material Replace(Material material);
    }
}
