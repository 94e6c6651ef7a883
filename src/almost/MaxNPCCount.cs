/*
 * One quality tier for NPCSpawner: below fps the NPC cap is range.x, and above it the cap is
 * interpolated toward range.y.
 */
using System;
using UnityEngine;

namespace almost
{
    [Serializable]
    public class MaxNPCCount
    {
        public int quality;
        public float fps;

        public Vector2 range;
    }
}
