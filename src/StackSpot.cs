/*
 * Marks a point where MovableBase places stacked objects, at the spot transform's position.
 */
using UnityEngine;

public class StackSpot : MonoBehaviour {
    public Transform spot;
}
