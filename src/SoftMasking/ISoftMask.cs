using UnityEngine;

namespace SoftMasking
{
    // This interface is used by the child replacers to get the masks context.
    public interface ISoftMask
    {
        // The elements we replace the materials for need to know if the mask
        // is alive and enabled.
        // If it is not alive or disabled, they should not call GetReplacement(),
        // letting the materials be rendered normally.
        bool isAlive { get; }
        bool isMaskingEnabled { get; }

        /// <summary>
        /// Pair each material obtained here with a later ReleaseReplacement call once it is no
        /// longer used.
        /// </summary>
        Material GetReplacement(Material original);
        void ReleaseReplacement(Material replacement);

        void UpdateTransformChildren(Transform transform);
    }
}
