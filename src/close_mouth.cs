/*
 * Locks a humanoid's jaw bone to its starting local rotation: LateUpdate runs after the Animator
 * each frame and overwrites any jaw animation.
 */
using UnityEngine;

public class close_mouth : MonoBehaviour
{

    private Animator animator;
    private  Quaternion angle;
    Transform boneTransform;

    void Start()
    {
        animator = GetComponent<Animator>();

        boneTransform = animator.GetBoneTransform(HumanBodyBones.Jaw).transform;

        angle = boneTransform.localRotation;

    }

    void LateUpdate()
    {

        boneTransform.localRotation = angle;
    }


}
