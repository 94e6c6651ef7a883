using UnityEngine;

public class MaterialPicker : MonoBehaviour
{
    [Tooltip("Material Selection")]
    public Material[] MaterialList;
    Material pick;
    int n;
    // Start is called before the first frame update
    void Start()
    {
        n = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // MaterialList needs at least one entry, or indexing fails every frame.
        pick = MaterialList[n];
        GetComponentInChildren<Renderer>().material = pick;
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // The index stops at both ends of MaterialList and never wraps around.
            if (n < MaterialList.Length - 1)
            {
                n = n + 1;
            }
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (n > 0)
            {
                n = n - 1;
            }
        }
    }
}
