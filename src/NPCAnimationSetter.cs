/*
 * Plays a clip on this Animator at start, picking a random controller clip when random is set or
 * none is assigned.
 */
using UnityEngine;

public class NPCAnimationSetter : MonoBehaviour
{
    public AnimationClip clip;
    public bool random;
    Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        Play();


    }

    void Play() {
        if (random || clip == null)
            clip = animator.runtimeAnimatorController.animationClips[Random.Range(0, animator.runtimeAnimatorController.animationClips.Length)];

        animator.Play("", default);
        animator.Play(clip.name);
        var len = clip.length;

        // Repeats with a new random pick one second after the clip ends.
        if (random)
        Invoke("Play", len + 1);

        
    }

}
