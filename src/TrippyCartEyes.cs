/*
 * Sets the animator bool "close" while a collider tagged playerTag is inside the trigger. The tag
 * is read from the collider itself, and every enter and exit is logged as an error.
 */
using UnityEngine;

public class TrippyCartEyes : MonoBehaviour
{
    public Animator animator;
    public string playerTag = "Player";

    void OnTriggerEnter(Collider other)
    {
        Debug.LogError("trippy cart enter " + other.tag);

        if(other.CompareTag(playerTag))
        {
            animator.SetBool("close", true);
        }
    }
    
    void OnTriggerExit(Collider other)
    {
        Debug.LogError("trippy cart exit " + other.tag);
        if(other.CompareTag(playerTag))
        {
            animator.SetBool("close", false);
        }
    }
}
