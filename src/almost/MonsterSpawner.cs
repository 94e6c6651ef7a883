/*
 * Subscribes four parameterless global events to handler methods in Awake, so raising
 * "MonsterWater", "MonsterBreak", "MonsterSteal" or "MonsterScare" anywhere calls the matching
 * method on this component.
 */
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class MonsterSpawner : MonoBehaviour
    {
        private void Awake()
        {
            EventHandler.RegisterEvent("MonsterWater", WaterPlant);
            EventHandler.RegisterEvent("MonsterBreak", BreakPot);
            EventHandler.RegisterEvent("MonsterSteal", StealPot);
            EventHandler.RegisterEvent("MonsterScare", ScareCustomers);
        }

        private void WaterPlant()
        {
        }

        private void BreakPot()
        {
        }

        private void StealPot()
        {
        }

        private void ScareCustomers()
        {
        }

        private GameObject SpawnRandomMonster()
        {
            // The point is three units in front of the player along its current facing.
            var spawnPosition = Singleton<Main>.Instance.Player.transform.position + Singleton<Main>.Instance.Player.transform.forward * 3f;
            return null;
        }
    }
}
