/*
 * Inspector-set data pairing an action ID with a time value.
 */
using UnityEngine;

public class NPCReaction : MonoBehaviour
{
    public int actionID;
    public float time;
}
