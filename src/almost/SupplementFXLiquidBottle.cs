/*
 * Animates a bottle pouring onto a supplement. Animate marks the bottle's trash component as
 * picked up and moves it to a random point on a circle above the target. Rotate then tips it
 * toward the target, makes its collider solid, starts the pour sound and schedules the end after
 * pourTime. OnAnimationEnd stops the sound, hands the bottle to physics and clears the picked-up
 * flag.
 */
using UnityEngine;
using DG.Tweening;
using Opsive.Shared.Game;
using DarkTonic.MasterAudio;

namespace almost
{
    public class SupplementFXLiquidBottle : SupplementFX
    {
        public float moveSpeed = 1;
        public float rotateAngle = 45;
        public float pourTime = 2;
        public float pourSpeed = 5;
        public float fluidLifetime = 20;

        public Vector3 offset;

        ScheduledEventBase removeEvent;
        TrashObject trash;

        PlaySoundResult soundResult;

        public override void Animate()
        {
            base.Animate();

            trash = GetComponent<TrashObject>();
            trash.IsPickedUp = true;

            // offset.y lifts the circle's center above the target and offset.x is its radius.
            Vector3 pos = RandomCircle(m_Target.position + Vector3.up * offset.y, offset.x);
            // moveSpeed serves as the tween duration in seconds.
            transform.DOMove(pos, moveSpeed).OnComplete(Rotate);
        }

        private void Rotate()
        {
            // Faces the target, then tilts the bottle 90 degrees about its x axis.
            Quaternion rot = Quaternion.LookRotation(m_Target.transform.position - transform.position) * Quaternion.AngleAxis(90, Vector3.right);

            transform.DORotate(rot.eulerAngles, 0.5f).OnComplete(() => {

                gameObject.GetComponent<Collider>().isTrigger = false;
                Scheduler.Schedule(pourTime, () => { OnAnimationEnd(); });

                soundResult = MasterAudio.PlaySound3DAtTransform(useSFX, transform);
            });
        }

        private void Update()
        {
        }

        public override void OnAnimationEnd()
        {
            if (soundResult != null && soundResult.ActingVariation != null)
            {
                soundResult.ActingVariation.Stop();
            }

            base.OnAnimationEnd();

            gameObject.GetComponent<Rigidbody>().isKinematic = false;

            trash.IsPickedUp = false;

            // The handle is kept so that destruction can cancel the pending removal.
            removeEvent = Scheduler.Schedule(fluidLifetime, () => RemoveEmitter());

        }

        void RemoveEmitter()
        {

        }

        /// <summary>
        /// Example: with radius 0.5 and an angle of 90, x becomes center.x + 0.5 and z stays at
        /// center.z. The height is radius + 0.2 above center.y, so a larger radius also raises the
        /// point.
        /// </summary>
        Vector3 RandomCircle(Vector3 center, float radius)
        {
            float ang = Random.value * 360;
            Vector3 pos;
            pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
            pos.z = center.z + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
            pos.y = center.y + radius + 0.2f;
            return pos;

        }

        private void OnDestroy()
        {
            CancelRemoveEvent();
        }

        void CancelRemoveEvent()
        {
            // Any pending removal is cancelled first, and RemoveEmitter then runs directly either
            // way.
            if(removeEvent != null)
            {
                Scheduler.Cancel(removeEvent);
            }

            RemoveEmitter();
        }
    }
}
