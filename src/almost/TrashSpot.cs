/*
 * Respawns trash around this spot on each "GenerateTrash" broadcast. After a random 1–3 second
 * delay, earlier trash is destroyed and a new random amount within trashAmount is placed by
 * raycasting down onto the generator's layers.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using System.Collections.Generic;
using UnityEngine;


namespace almost
{
    public class TrashSpot : MonoBehaviour
    {
        public Vector2 trashAmount;
        public float radius;
        List<GameObject> generatedTrash = new List<GameObject>();
        private void OnEnable()
        {
            EventHandler.RegisterEvent<TrashGenerator>("GenerateTrash", GenerateTrash);
        }
        private void OnDisable()
        {
            EventHandler.UnregisterEvent<TrashGenerator>("GenerateTrash", GenerateTrash);
        }
        private void GenerateTrash(TrashGenerator generator)
        {
            SchedulerBase.Schedule(Random.Range(1f, 3f), () => {


                for (int i = 0; i < generatedTrash.Count; i++)
                {
                    // Entries destroyed elsewhere compare equal to null and are skipped.
                    if (generatedTrash[i] != null)
                        Destroy(generatedTrash[i]);
                }
                generatedTrash.Clear();

                float val = Random.Range(trashAmount.x, trashAmount.y);
                // The amount is a float, so the loop runs its ceiling: 2.3 gives 3 attempts, 3.0
                // gives 3.
                for (int i = 0; i < val; i++)
                {
                    InstantiateRandomTrash(generator);
                }
                generatedTrash.TrimExcess();
            });
     
        }
        void InstantiateRandomTrash(TrashGenerator trashGen)
        {
            // The point is random within the radius, then raised to 10 units above the spot. The
            // ray is cast down 100 units, and a miss places nothing, so fewer items can appear.
            Vector3 pos = Random.insideUnitSphere * radius + transform.position;
            pos.y = transform.position.y + 10;
            RaycastHit hit;
            if (Physics.Raycast(pos, Vector3.down, out hit, 100, trashGen.raycastLayers))
            {
                var val = Instantiate(trashGen.GetTrash(),transform);
                // Each item is set 0.12 units above the hit point with a random rotation, parented
                // to this spot.
                val.transform.position = hit.point + Vector3.up * 0.12f;
                val.transform.rotation = Random.rotation;
                generatedTrash.Add(val);
            }
        }
    }

}
