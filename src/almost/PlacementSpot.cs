/*
 * One slot on a display, made of its index, the transform that gives its pose, and whether it is
 * free; new spots start free.
 */
using UnityEngine;
using System;

namespace almost
{
    [Serializable]
    public class PlacementSpot
    {
        public int index = -1;
        public Transform spotTransform;

        public bool IsAvailable;

        public PlacementSpot(int i, Transform spot)
        {
            IsAvailable = true;

            spotTransform = spot;
            index = i;
        }
    }
}
