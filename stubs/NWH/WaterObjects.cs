// Stand-in for NWH Dynamic Water Physics 2's water objects and their manager: Synchronize gathers the water objects in the scene; no buoyancy is simulated.
using System.Collections.Generic;
using UnityEngine;

namespace NWH.DWP2.WaterObjects
{
    public class WaterObject : MonoBehaviour
    {
        public bool convexifyMesh = true, simplifyMesh = true;
        public int targetTriangleCount = 64;
    }

    public class WaterObjectManager : MonoBehaviour
    {
        static WaterObjectManager instance;
        public static WaterObjectManager Instance => instance != null ? instance : instance = FindObjectOfType<WaterObjectManager>();
        public List<WaterObject> WaterObjects { get; } = new List<WaterObject>();

        void Awake() { if (instance == null) instance = this; }
        void OnDestroy() { if (instance == this) instance = null; }

        public void Synchronize()
        {
            WaterObjects.Clear();
            WaterObjects.AddRange(FindObjectsOfType<WaterObject>());
        }
    }
}
