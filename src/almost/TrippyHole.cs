/*
 * A hole that bobs up and down until something hits it. Init places it and starts the bobbing. The
 * first impact stops its tweens, tells the crab event, and returns the hole to the event's pool.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    public class TrippyHole : MonoBehaviour
    {
        TrippyEventCrabs crabEvent;
        float moveSpeed=1;
        float moveBy=0.3f;
        bool done;
        public void Init(TrippyEventCrabs crabsEvent, Vector3 position, Vector3 rotation, float speed)
        {
            crabEvent = crabsEvent;
            transform.position = position;
            // The rotation vector is read as Euler angles.
            transform.rotation = Quaternion.Euler(rotation);
            moveSpeed = speed;
            // done is reset because pooled holes are reused.
            done = false;
            Move();
        }
        public void Awake()
        {
            EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnImpact);
        }
        void OnImpact(float amount, Vector3 position, Vector3 direction, GameObject attacker, object weapon, Collider hitCollider)
        {
            if (done)
            {
                return;
            }
            done = true;
            // Killing the tween before despawning stops Move's OnComplete from starting another
            // cycle.
            transform.DOKill();
            crabEvent.OnHoleHit(this);
            crabEvent.pool.Despawn(transform);
        }
        void Move()
        {
            // After a random 2 to 10 second pause, the hole rises by moveBy over moveSpeed seconds
            // and sinks back, then starts the cycle again. For example, a speed of 2 gives 4
            // seconds of motion per cycle.
            transform.DOLocalMoveY(transform.localPosition.y + moveBy, moveSpeed).SetDelay(Random.Range(2f, 10f)).SetLoops(2, LoopType.Yoyo).OnComplete(Move);
        }
        private void OnDisable()
        {
            // Killing tweens on disable stops a despawned hole from bobbing or restarting.
            transform.DOKill();
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnImpact);
        }
    }
}
