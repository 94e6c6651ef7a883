/*
 * Removes the object m_TimeOut seconds after each enable. It is returned to the spawn pool that
 * spawned it when that pool is known, and destroyed otherwise. Disabling cancels the pending
 * removal, so a reused pooled object starts a new timer.
 */
using UnityEngine;
using PathologicalGames;

namespace almost
{
    public class PooledObjectDespawner : MonoBehaviour
    {
        [SerializeField] private float m_TimeOut = 1f;

        private SpawnPool pool;

        /// <summary>
        /// Receives the owning pool on spawn; without one, DestroyNow destroys the object instead.
        /// </summary>
        private void OnSpawned(SpawnPool pool)
        {
            //the pooler where is object
            this.pool = pool;
        }

        void OnEnable()
        {
            Invoke("DestroyNow", m_TimeOut);
        }
        void OnDisable()
        {
            CancelInvoke("DestroyNow");
        }
        void DestroyNow()
        {
            if (pool != null)
            {
                pool.Despawn(transform);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
