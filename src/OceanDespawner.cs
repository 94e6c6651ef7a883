using UnityEngine;

public class OceanDespawner : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        // Only colliders that carry SpawnedObjectBase themselves count. OnDone runs before the
        // object is destroyed.
        almost.SpawnedObjectBase so = other.GetComponent<almost.SpawnedObjectBase>();
        if(so != null)
        {
            so.OnDone();
            Destroy(so.gameObject);
        }
    }
}
