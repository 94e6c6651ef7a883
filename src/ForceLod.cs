using UnityEngine;

public class ForceLOD : MonoBehaviour
{
    public int lodLevel;
    // Start is called before the first frame update
    void Start()
    {
        // Applies once at start to child LODGroups; -1 restores automatic selection.
        LODGroup[] lgList = this.gameObject.GetComponentsInChildren<LODGroup>();
        foreach(LODGroup lg in lgList)
        {
            lg.ForceLOD(lodLevel);
        }
    }
}
