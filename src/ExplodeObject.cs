/*
 * Breaks an object apart. Explode detaches the particle system and each listed rigidbody from the
 * hierarchy, plays the effect and sound, then pushes every body with an impulse explosion force
 * centred on explosionPoint and schedules it for destruction.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ExplodeObject : MonoBehaviour
{
    public ParticleSystem explosionParticles;
    public string explosionSound;
    public Rigidbody[] rigidbodies;
    public Transform explosionPoint;
    public float force;
    public float upwardForce;
    public Vector2 destructDebrisTime;

    public bool explodeOnStart;

    void Start()
    {
        if(explodeOnStart) Explode();
    }
    
    public void Explode()
    {
        if(explosionParticles != null)
        {
            // Unparenting keeps the effect playing even if this object is destroyed. It is removed
            // after destructDebrisTime.y seconds, the upper end of the debris range.
            explosionParticles.transform.SetParent(null);
            explosionParticles.Play();
            Destroy(explosionParticles.gameObject, destructDebrisTime.y);
        }

        if(!string.IsNullOrEmpty(explosionSound)) MasterAudio.PlaySound3DAtTransformAndForget(explosionSound, transform);

        for(int i=0;i<rigidbodies.Length;i++)
        {
            rigidbodies[i].transform.SetParent(null);
            rigidbodies[i].isKinematic = false;
            rigidbodies[i].useGravity = true;
            rigidbodies[i].AddExplosionForce(force, explosionPoint.position, 0, upwardForce, ForceMode.Impulse);
            // Each piece gets its own lifetime. For example, (3, 6) removes the pieces at random
            // times between 3 and 6 seconds.
            Destroy(rigidbodies[i].gameObject, Random.Range(destructDebrisTime.x, destructDebrisTime.y));
        }
    }
}
