using Opsive.UltimateCharacterController.Character;
using UnityEngine;

public class OptimizeNPC : MonoBehaviour
{
    public bool detectVertical;
    // Start is called before the first frame update
    void Start()
    {
        // Applied once at start, so later inspector changes have no effect.
        gameObject.GetComponent<UltimateCharacterLocomotion>().DetectVerticalCollisions = detectVertical;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
