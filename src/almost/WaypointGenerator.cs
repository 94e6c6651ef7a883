/*
 * Context-menu tools that build scene data for traffic. Two of them wipe a parent's children and
 * then ask every CSInstantiator under streetDetails to add waypoints or street waypoints at the
 * set spacing. A third lays out a 15 by 15 grid of SpawnZone objects. The waypoint tools use
 * DestroyImmediate, which works at edit time without waiting for the frame to end.
 */
using CScape;
using UnityEngine;

namespace almost{
    public class WaypointGenerator : MonoBehaviour
    {

        public GameObject streetDetails;
        public GameObject waypointPrefab;
        public GameObject streetWaypointPrefab;
        public Transform waypointParent;
        public Transform streetWaypointParent;
        public int waypointCount;
        public float waypointSpacing;
        public Transform SpawnParent;
        int gridsize = 15;
        int zoneSize = 50;
        [ContextMenu("SetupWaypoints")]
        public void SetupWaypoints()
        {
            Transform[] children = waypointParent.GetComponentsInChildren<Transform>();
            // Index 0 is the parent itself, because GetComponentsInChildren includes it, so
            // starting at 1 keeps the parent.
            for(int i=1; i<children.Length; i++)
            {
                // Destroying a child also destroys its descendants, which appear later in the
                // array; Unity's null check skips them.
                if (children[i] != null){
                    DestroyImmediate(children[i].gameObject);
                }
            }

            CSInstantiator[] shapeComps = streetDetails.GetComponentsInChildren<CSInstantiator>();

            foreach(CSInstantiator c in shapeComps)
            {
                c.AddWaypoints(waypointPrefab, waypointParent, waypointSpacing, true);
            }
        }

        [ContextMenu("SetupStreetWaypoints")]
        public void SetupStreetWaypoints()
        {
            Transform[] children = streetWaypointParent.GetComponentsInChildren<Transform>();
            for (int i = 1; i < children.Length; i++)
            {
                if (children[i] != null)
                {
                    DestroyImmediate(children[i].gameObject);
                }
            }

            CSInstantiator[] shapeComps = streetDetails.GetComponentsInChildren<CSInstantiator>();

            foreach (CSInstantiator c in shapeComps)
            {
                c.AddStreetWaypoints(streetWaypointPrefab, streetWaypointParent, waypointSpacing, false);
            }
        }


        [ContextMenu("CreateSpawnZones")]
        public void CreateSpawnZones()
        {
            // Zones are 50 units wide and start centred at -493+25 = -468, so on the 15×15 grid
            // the centres run from -468 to -468+14×50 = 232 on both X and Z, at height 50.
            float start = -493 + (zoneSize/2);
            float zoneZStart = -493 + (zoneSize / 2);
            for (int i=0; i < gridsize; i++)
            {
                for(int j=0; j < gridsize; j++)
                {
                    Vector3 pos = new Vector3(start+(j*zoneSize), 50.0f, zoneZStart+(i*zoneSize));
                    // Names record the column and then the row, so j=3, i=1 gives SpawnZone-[3x1].
                    GameObject zoneObject = new GameObject("SpawnZone-["+j+"x"+i+"]");
                    zoneObject.transform.parent = SpawnParent;
                    zoneObject.transform.position = pos;

                    SpawnZone zone = zoneObject.AddComponent<SpawnZone>();
                    zone.CreateZone(pos, Vector3.one * zoneSize);
                }
            }
        }

        void UpdateZoneWaypoints()
        {
            SpawnZone[] zones = SpawnParent.GetComponentsInChildren<SpawnZone>();

            foreach(SpawnZone z in zones)
            {
                z.GetWaypoints();
            }
        }
    }
}
