/*
 * Serializable experience state: a float progress value and an integer level.
 */
using System;
using UnityEngine;

namespace almost.WF
{
    [System.Serializable]
    public struct XPData
    {
        public float progress;

        public int level;
    }
}
