// Stand-in for CScape's CSInstantiator (an editor-time street detail generator): places waypoint copies along its width at the given spacing.
using UnityEngine;

namespace CScape
{
    public class CSInstantiator : MonoBehaviour
    {
        public float width;

        public void AddWaypoints(GameObject waypointPrefab, Transform parent, float spacing, bool oneWay) => Place(waypointPrefab, parent, spacing);
        public void AddStreetWaypoints(GameObject waypointPrefab, Transform parent, float spacing, bool oneWay) => Place(waypointPrefab, parent, spacing);

        void Place(GameObject prefab, Transform parent, float spacing)
        {
            if (prefab == null) return;
            int count = spacing > 0f ? Mathf.FloorToInt(width / spacing) + 1 : 1;
            for (int i = 0; i < count; i++)
                Instantiate(prefab, transform.position + transform.right * (i * spacing), transform.rotation, parent);
        }
    }
}
