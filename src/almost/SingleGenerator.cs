/*
 * Grows one plant from a randomly chosen strain under this object and advances its progress by
 * growSpeed per second.
 */
using UnityEngine;

namespace almost
{
    public class SingleGenerator : MonoBehaviour
    {
        public StrainItem[] strains;
        public float startProgress;
        public float growSpeed = 1;
        WeedObject plant;
        void Start()
        {
            GeneratePlant();
        }
        private void GeneratePlant()
        {
            // Integer Random.Range excludes the upper bound, so every strain index can be picked,
            // and strains must not be empty.
            plant = PlantGenerator.Instance.GeneratePlant(transform, strains[Random.Range(0, strains.Length)]);
            plant.UpdateProgress(startProgress);
        }

        void Update()
        {
            if (plant != null)
            {
                // With growSpeed 1, progress that starts at 0.5 gains 0.5 in about half a second.
                plant.UpdateProgress(plant.Data.growProgress+Time.deltaTime*growSpeed);
            }
        }
    }
}
