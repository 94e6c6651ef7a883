/*
 * Holds a plant's growth data and, when the plant is created from a strain, runs a routine that
 * passes the current progress to every part at short random intervals until progress reaches 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class Plant : MonoBehaviour
    {
        public PlantData data;
        public List<Part> parts = new List<Part>();
        public bool IsVisible = true;
        public void Setup(StrainItem strain)
        {
            data = new PlantData();
            data.strain = strain;
            Setup(data);
            StartCoroutine("GrowRoutine");
        }

        /// <summary>
        /// Restoring from saved data through this overload starts no growth routine.
        /// </summary>
        public void Setup(PlantData savedData)
        {
            data = savedData;
        }

        public void UpdateProgress(float percent)
        {
            data.proggress = percent;
        }


        private IEnumerator GrowRoutine()
        {
            // Both conditions are checked on each pass, so disabling the component or reaching 1
            // ends the routine.
            while (enabled && data.proggress < 1)
            {
                for (int i = 0; i < parts.Count; i++)
                {
                    parts[i].OnGrow(data.proggress);
                }
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.2f));
            }
        }



    }
    [System.Serializable]
    public class PlantData
    {
        public StrainItem strain;
        public float proggress;
    }
}
