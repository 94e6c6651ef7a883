/*
 * Records an intersection's control type and the car currently inside it.
 */
using UnityEngine;

public class Intersection : MonoBehaviour {
    public enum Type {
        Stop,
        Light,
        Unregulated
    }
    public Type intersectionType;
    public CarAI carInside;
}
