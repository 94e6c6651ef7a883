/*
 * A spawned object that finishes by shattering. Any OnObjectImpact event on this object demolishes
 * the RayFire rigid while the object is not done. The demolition callback then calls OnDone, and
 * after 12 seconds shrinks the fragments to zero over 2 seconds. Cleanup finally destroys the
 * fragments and returns the object to the spawner's pool, or destroys it when the pool is null.
 */
using AmazingAssets.AdvancedDissolve;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using RayFire;
using UnityEngine;

namespace almost
{
    public class SpawnedObjectRayfire : SpawnedObjectBase
    {
        public RayfireRigid rigid;
        public override void Setup(TimedSpawner manager, RandomSpawnLocation location)
        {
            // An object reused after an earlier demolition is reset; on first use it is
            // initialized instead.
            if (rigid.initialized)
            {
                rigid.ResetRigid();
            }
            else
            {
                rigid.Initialize();
            }


            base.Setup(manager, location);

            // Replaces the rotationOffset applied in base.Setup with a random yaw; the int
            // Random.Range gives 0 to 359 degrees.
            Quaternion spawnRotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            transform.localRotation = spawnRotation;
        }

        private void Awake()
        {
            rigid.demolitionEvent.LocalEvent += DemolitionEvent_LocalEvent;
            EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnObjectImpact);
        }

        private void OnObjectImpact(float arg1, Vector3 arg2, Vector3 arg3, GameObject arg4, object arg5, Collider arg6)
        {
            if(!isDone)
            rigid.Demolish();
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject, object, Collider>(gameObject, "OnObjectImpact", OnObjectImpact);
            rigid.demolitionEvent.LocalEvent -= DemolitionEvent_LocalEvent;
        }

        void DemolitionEvent_LocalEvent(RayfireRigid rigid)
        {
            OnDone();

            rigid
          .referenceDemolition.reference.transform
          .DOScale(0, 2)
          .SetDelay(12).OnComplete(() => Cleanup()
          );


        }

        void Cleanup()
        {

            Destroy(rigid.referenceDemolition.reference);

            if(manager.pool != null)
            {
                manager.pool.Despawn(transform);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
