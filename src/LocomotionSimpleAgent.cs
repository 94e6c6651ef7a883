using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Moves the transform to the agent's next position and drives the animator from the agent's
/// local-space motion.
/// </summary>
public class LocomotionSimpleAgent : MonoBehaviour {

    Animator anim;
    NavMeshAgent agent;

    Vector2 smoothDeltaPosition = Vector2.zero;
    Vector2 velocity = Vector2.zero;

	// Use this for initialization
	void Start () {
        anim = GetComponentInChildren<Animator>();
        agent = GetComponent<NavMeshAgent>();

        // Don’t update position automatically
        agent.updatePosition = false;

    }

    // Update is called once per frame
    void Update() {
        Vector3 worldDeltaPosition = agent.nextPosition - transform.position;

        // Map 'worldDeltaPosition' to local space
        float dx = Vector3.Dot(transform.right, worldDeltaPosition);
        float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
        Vector2 deltaPosition = new Vector2(dx, dy);

        // Low-pass filter the deltaMove
        float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
        smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

        // Update velocity if delta time is safe
        if (Time.deltaTime > 1e-5f)
            velocity = smoothDeltaPosition / Time.deltaTime;

        // Movement stops once the character is within one agent radius of its destination, even if
        // velocity is still present.
        bool shouldMove = velocity.magnitude > 0.5f && agent.remainingDistance > agent.radius;

        // Update animation parameters
        anim.SetBool("move", shouldMove);
        anim.SetFloat("Turn", velocity.x);
        anim.SetFloat("Speed", velocity.y);

    }

	void OnAnimatorMove () {
        // Update position to agent position
        transform.position = agent.nextPosition;
    }
}
