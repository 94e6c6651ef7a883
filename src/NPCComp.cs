/*
 * Optionally turns off the Animator on wake and caches the humanoid jaw bone's starting local
 * rotation. LateUpdate reapplies it after animation each frame.
 */
using UnityEngine;

public class NPCComp : MonoBehaviour {

	public Animator animator;

	public bool dontDisableAnimator;

	Transform jawTransform;
	Quaternion jawAngle;

	void Awake()
	{
		animator = GetComponent<Animator>();

		if (!dontDisableAnimator)

		// Anim off
			animator.enabled = false;
		

		jawTransform = animator.GetBoneTransform(HumanBodyBones.Jaw).transform;
		jawAngle = jawTransform.localRotation;
	}

	void LateUpdate()
	{
		jawTransform.localRotation = jawAngle;
	}
}
