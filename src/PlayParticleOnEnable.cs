/*
 * Plays the assigned particle system every time this component is enabled.
 */
using UnityEngine;

public class PlayParticleOnEnable : MonoBehaviour {
    public ParticleSystem ps;

    void OnEnable() {
        ps.Play();
    }
}
