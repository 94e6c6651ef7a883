/*
 * A trigger sphere placed by CarSpawner that requests cars while an object tagged "CarSpawn" is
 * inside it. Entry starts a coroutine that tries SpawnCar every 3 or 4 seconds, and exit clears
 * IsActive so the loop ends. A vehicle leaving the sphere resets lastSpawnTime, which holds off
 * spawns for cullTime seconds.
 */
using PathologicalGames;
using Opsive.Shared.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost {
    public class CarSpawnpoint : MonoBehaviour
    {
        private string carSpawnerTag = "CarSpawn";
        private string carTag = "Vehicle";

        public CarWaypoint parentWaypoint;

        private const float INF = float.NegativeInfinity;
        /// <summary>
        /// Negative infinity lets the first time check pass immediately.
        /// </summary>
        private float lastSpawnTime = INF;
        private float cullTime = 3.0f;

        public bool IsActive { get; set; }

        public void Setup(CarWaypoint waypoint, int radius)
        {
            parentWaypoint = waypoint;

            SphereCollider spehere = gameObject.AddComponent<SphereCollider>();
            spehere.isTrigger = true;
            spehere.radius = radius;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(carSpawnerTag))
            {
                IsActive = true;
                // Each tagged entry starts another coroutine, and every one of them stops once
                // IsActive is false.
                StartCoroutine("SpawnRoutine");
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.CompareTag(carSpawnerTag))
            {
                IsActive = false;
            }
            else if (other.CompareTag(carTag))
            {
                lastSpawnTime = Time.time;
            }
        }

        private void SpawnCar()
        {
            // A request needs at least 3 seconds since the last spawn or vehicle exit, and then
            // passes a 70% roll.
            if (lastSpawnTime + cullTime < Time.time && Random.Range(0.0f, 1.0f) < 0.7f)
            {
                EventHandler.ExecuteEvent<CarSpawnpoint>("SpawnCar", this);
                lastSpawnTime = Time.time;
            }
        }

        private IEnumerator SpawnRoutine()
        {
            while (IsActive)
            {
                SpawnCar();
                // The integer overload of Random.Range yields 3 or 4 seconds.
                yield return new WaitForSeconds(UnityEngine.Random.Range(3, 5));
            }
        }
    }
}
