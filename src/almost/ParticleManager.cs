/*
 * Spawns named effects from a SpawnPool, parented to this manager unless a parent is given. It can
 * optionally return them to the pool after a delay. Both shorter overloads pass through to the
 * five-parameter one.
 */
using UnityEngine;
using Opsive.Shared.Game;
using Opsive.Shared.Events;
using PathologicalGames;
namespace almost
{
    public class ParticleManager : Singleton<ParticleManager>
    {
        public SpawnPool pool;
        public Transform Spawn(string fxName, Vector3 position, float despawnIn = 0)
        {
            return Spawn(fxName, position, Quaternion.identity, despawnIn, transform);
        }
        public Transform Spawn(string fxName, Vector3 position, Quaternion rotation, float despawnIn)
        {
            return Spawn(fxName, position, rotation, despawnIn, transform);
        }
        public Transform Spawn(string fxName, Vector3 position, Quaternion rotation, float despawnIn, Transform parent)
        {
            var trans = pool.Spawn(fxName, position, rotation, parent);
            // A despawnIn of 0 leaves the instance out until Despawn is called. Any other value
            // returns it to the pool after that many seconds, under this transform.
            if (trans != null && despawnIn != 0)
            {
                pool.Despawn(trans, despawnIn, transform);
            }

            return trans;
        }

        public void Despawn(Transform fxTrans)
        {
            // A null transform is ignored.
            if (fxTrans != null)
            {
                pool.Despawn(fxTrans, transform);
            }
        }
    }


}
