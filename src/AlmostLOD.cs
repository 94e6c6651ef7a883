using UnityEngine;

public class AlmostLOD : MonoBehaviour
{
    public GameObject lod0;
    public GameObject lod1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Closer than 5 units to Camera.main shows lod0; 5 or more shows lod1. Rechecked every
        // frame.
        if (Vector3.Distance(Camera.main.transform.position, transform.position) < 5)
        {
            lod0.SetActive(true);
            lod1.SetActive(false);
        } else
        {
            lod0.SetActive(false);
            lod1.SetActive(true);
        }
    }
}
