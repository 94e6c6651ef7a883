/*
 * Plays the pour animation for a supplement bottle. Animate flags the bottle as picked up and
 * tweens it to a random point above the target. Rotate then tilts it toward the target, makes its
 * collider solid, starts the fluid particles and the pour sound, and schedules OnAnimationEnd
 * after pourTime. OnAnimationEnd stops the sound and drops the bottle under physics for 1.5 s. The
 * particles stop either at once, when stopParticlesOnDrop is set, or fluidLifetime seconds later.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.Shared.Game;
using DG.Tweening;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Inventory;

namespace almost
{
    public class SupplementFXParticlesBottle : SupplementFX
    {
        public float moveSpeed = 1;
        public float rotateAngle = 45;

        public Vector3 offset;
        public float pourTime = 2;
        public float pourSpeed = 5;
        public float fluidLifetime = 20;
        public bool stopParticlesOnDrop;

        public ParticleSystem particleSystem;
        public TrashObject trash;
        public Rigidbody rigid;
        public Vector3 particlePosition;
        public Collider col;

        private PlaySoundResult soundResult;
        private void SetupReferences()
        {
            rigid = GetComponent<Rigidbody>();
            trash = GetComponent<TrashObject>();
            col = GetComponent<Collider>();
        }

        public override void Animate()
        {
            base.Animate();

            trash.IsPickedUp = true;

            // offset.y raises the circle's centre above the target, and offset.x is its radius.
            var targetPos = RandomCircle(m_Target.position + Vector3.up * offset.y, offset.x);
            transform.DOMove(targetPos, moveSpeed).OnComplete(Rotate);
        }

        private void Rotate()
        {
             // Aims at the target, then pitches by rotateAngle around the local right axis so the
             // bottle tips over to pour.
             var targetRotation = Quaternion.LookRotation(m_Target.transform.position - transform.position) * Quaternion.AngleAxis(rotateAngle, Vector3.right);
            transform.DORotate(targetRotation.eulerAngles, 0.5f).OnComplete( () =>
            {  
                col.isTrigger = false;
                var main = particleSystem.main;
                // The burst lasts pourTime seconds at pourSpeed particles per second, and the
                // scheduled OnAnimationEnd matches that duration.
                main.duration = pourTime;
                particleSystem.emissionRate = pourSpeed;
                particleSystem.Play();
                soundResult = MasterAudio.PlaySound3DAtTransform(useSFX, transform, 1f);
                SchedulerBase.Schedule(pourTime, OnAnimationEnd);
            });
        }

        private void Update()
        {
        }

        public override void OnAnimationEnd()
        {
            // The sound handle may be missing if the pour never started or the sound failed to
            // play.
            if (soundResult != null && soundResult.ActingVariation != null)
            {
                soundResult.ActingVariation.Stop();
            }
            
            base.OnAnimationEnd();
            if (stopParticlesOnDrop)
            {
                particleSystem.Stop();
            }
            // Physics takes over briefly so the bottle falls, then it is frozen again 1.5 s later.
            rigid.isKinematic = false;

            trash.IsPickedUp = false;

            SchedulerBase.Schedule(1.5f, () => {
                rigid.isKinematic = true;
            });

            SchedulerBase.Schedule(fluidLifetime, () => {
                if (particleSystem != null)
                {
                    particleSystem.Stop();
                }
            });
        }

        private Vector3 RandomCircle(Vector3 center, float radius)
        {
            float ang = Random.value * 360;
            Vector3 pos;
            pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
            pos.z = center.z + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
            // Height also grows with the radius: a centre at y 1 with radius 0.5 gives y 1.7.
            pos.y = center.y + radius + 0.2f;
            return pos;
        }

        private void OnDespawned()
        {
            // Turns the collider back into a trigger, undoing the change made when pouring began.
            col.isTrigger = true;
        }
    }
}
