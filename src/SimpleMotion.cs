using UnityEngine;

public class SimpleMotion : MonoBehaviour


{
    public float height = 0.1f;
    public float width = 0.1f;
    public float wspeed = 0.1f;
    public float hspeed = 0.1f;

    private float xx;
    private float yy;
    private float nw;
    private float nh;

    // Start is called before the first frame update
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

        transform.Translate(Vector3.left * Time.deltaTime * xx);
        transform.Translate(Vector3.up * Time.deltaTime * yy);

        // Phases step per frame, not per second, so the bob speeds up at higher frame rates.
        xx = Mathf.Sin(nw) * width;
        nw = nw + wspeed;
        yy = Mathf.Cos(nh) * height;
        nh = nh - hspeed;
    }
}
