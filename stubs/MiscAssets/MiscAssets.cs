// Stand-in for small global-namespace asset components the game uses: the car AI's wheel collider and brake zone, the fish school member, the living-particles controller and the traffic AI marker (ISMART). Plain components that keep their values.
using UnityEngine;

public class SAICWheelCollider : MonoBehaviour { }

public class SAICBrakeZone : MonoBehaviour
{
    public float targetSpeed = 10f;
}

public class SchoolChild : MonoBehaviour
{
    public bool HasActiveTarget { get; private set; }
    public Vector3 ActiveTarget { get; private set; }
    public void SetActiveTarget(Vector3 target) { ActiveTarget = target; HasActiveTarget = true; }
    public void ClearActiveTarget() => HasActiveTarget = false;
}

public class LivingParticleController : MonoBehaviour
{
    public Transform affector;
}

public class ISMART : MonoBehaviour { }
