/*
 * Holds an inspector-assigned array of GameObjects; this component has no behaviour.
 */
using UnityEngine;

public class AnimationSetup : MonoBehaviour
{
    public GameObject[] animations;
}
