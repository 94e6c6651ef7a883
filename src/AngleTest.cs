using UnityEngine;

public class AngleTest : MonoBehaviour
{
    public Transform target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Positive means the target lies to this transform's right, negative to its left, and zero
        // straight ahead or behind.
        print("Side : " + Vector3.Dot(transform.right, target.position - transform.position));
    }

    float AngleBetweenForward(Transform transform1, Transform transform2)
    {
        float ang = Vector3.SignedAngle(transform1.forward, transform2.forward, Vector3.up);

        print("Angle between " + transform1.name + " & " + transform2.name + " is " + ang);

        return ang;
    }
}
