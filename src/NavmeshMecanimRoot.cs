/*
 * Moves by animator root motion while a NavMeshAgent plans and steers. Update syncs the agent to
 * the transform, turns the desired velocity into Speed and Turn, pulls the transform toward the
 * agent when they drift apart, and checks for being stuck. OnAnimatorMove applies the root
 * position at the agent's height. Coroutines started on enable cross links, re-warp the agent and
 * adjust avoidance priority; Init supplies the link Speed divisor and the priority baseline.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavmeshMecanimRoot : MonoBehaviour {

    public float rotateBeforeMoveAngle = 45.0f;
    public Animator anim;

    float speedIncrement = 3.0f;
    public bool canTraverse = true;

    NavMeshAgent agent;
    Rigidbody rigid;
    CharacterController controller;

    int speedId;
    int turnId;

    public bool canPush;

    bool traversingLink = false;
    public bool hardPriority;

    public bool dontUseStuckCheck;

    int avoidancePriority;
    float lastCheckTime;
    Vector3 lastCheckPos;

    float desVel;
    float vel;
    float m_ForwardAmount;
    float m_TurnAmount;

    void Awake()
    {
        anim = GetComponent<Animator>();
        agent = GetComponent <NavMeshAgent>();
        rigid = GetComponent<Rigidbody>();
        controller = GetComponent<CharacterController>();
        
        speedId = Animator.StringToHash("Speed");
        turnId = Animator.StringToHash("Turn");

        agent.updatePosition = false;
        agent.updateRotation = true;
        agent.autoRepath = true;
        agent.autoBraking = false;
        agent.stoppingDistance = 0.5f;

        rigid.interpolation = RigidbodyInterpolation.None;

        lastCheckPos = transform.position;
        lastCheckTime = Time.time;
    }

    void OnEnable()
    {
        StartCoroutine("TraverseRoutine");
        StartCoroutine("WarpCheck");
        StartCoroutine("PriorityOverride");
    }

    /// <summary>
    /// Sets the divisor used for Speed while crossing links and the priority that PriorityOverride
    /// restores. The animator is rebound and kept animating offscreen.
    /// </summary>
    public void Init(float speed, int avoidance)
    {
        speedIncrement = speed;
        avoidancePriority = avoidance;

        anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        anim.Rebind();
    }

    void Update()
    {
        if (!agent || traversingLink) { return; }

        agent.nextPosition = transform.position;

        var destination = agent.destination;

        Move(agent.desiredVelocity);

        Vector3 e = agent.nextPosition - transform.position;

        // The transform moves 10% of the way toward the agent: with radius 0.5 and a 1.0 gap it
        // shifts 0.1, leaving 0.9.
        if (e.magnitude > agent.radius)
        {
            transform.position = agent.nextPosition - 0.9f * e;
        }
        
        StuckCheck();
    }

    IEnumerator PriorityOverride()
    {
        if (hardPriority) { yield break; }
        while (true)
        {
            desVel = agent.desiredVelocity.sqrMagnitude;
            vel = agent.velocity.sqrMagnitude;

            // While the agent moves faster than desired, its priority number drops by one each
            // frame. Otherwise, after 3 seconds, it is reset to the Init value.
            if (desVel < vel)
            {
                agent.avoidancePriority--;
            }
            else
            {
                yield return new WaitForSeconds(3);
                agent.avoidancePriority = avoidancePriority;
            }
            yield return null;
        }
    }

    void StuckCheck()
    {
        if (dontUseStuckCheck) { return; }

        // Time only counts while the agent wants to move; otherwise the baseline resets, so
        // standing still never reads as stuck. Example: 0.6 s with under 0.25 of movement starts
        // OnStuck.
        if (agent.desiredVelocity.magnitude > 0.2f)
        {
            if (Time.time - lastCheckTime > 0.5f)
            {
                if ((transform.position - lastCheckPos).magnitude < 0.25f)
                {
                    // we appear to be stuck!
                    StartCoroutine("OnStuck");
                }

                lastCheckPos = transform.position;
                lastCheckTime = Time.time;
            }
        }
        else
        {
            lastCheckPos = transform.position;
            lastCheckTime = Time.time;
        }
    }


    IEnumerator OnStuck()
    {
        // A kinematic body ignores forces for the one second, then physics resumes.
        rigid.isKinematic = true;
        yield return new WaitForSeconds(1);
        rigid.isKinematic = false;
    }
    Vector3 prvVel = Vector3.zero;
    public float deadZone = 10;
    public void Move(Vector3 move)
    {
        prvVel = move;
        // convert the world relative move vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        if (move.magnitude > 1f) move.Normalize();
        // Example: a world move of length 2 at 45° right normalizes to local (0.707, 0, 0.707),
        // giving turn atan2 = π/4 ≈ 0.785 and forward 0.707.
        move = transform.InverseTransformDirection(move);
        m_TurnAmount = Mathf.Atan2(move.x, move.z);

        m_ForwardAmount = move.z;

        // FindAngle returns radians, so the angle is converted to degrees before comparing with
        // deadZone; headings inside it clear the turn amount.
        if (Mathf.Abs(FindAngle(transform.forward, agent.desiredVelocity, transform.up) * Mathf.Rad2Deg) < deadZone)
        {
            m_TurnAmount = 0.0f;
        }

        UpdateAnimator(move);
    }

    void UpdateAnimator(Vector3 move)
    {
        // update the animator parameters

        if (!anim.isInitialized) { return; }

        // Speed is damped over 0.1 s and Turn over 0.5 s, so turn changes respond more slowly.
        anim.SetFloat(speedId, m_ForwardAmount, 0.1f, Time.deltaTime);

        anim.SetFloat(turnId, m_TurnAmount, 0.5f, Time.deltaTime);


    }


    void OnAnimatorMove()
    {

        // we implement this function to override the default root motion.

        Vector3 newPos = anim.rootPosition;
        // Horizontal position comes from root motion and height from the agent; rotation stays
        // with the agent since updateRotation is on.
        newPos.y = agent.nextPosition.y;
        transform.position = newPos;


    }


    void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
        transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
    }

    public float m_StationaryTurnSpeed = 360f;
    public float m_MovingTurnSpeed = 180;
    /// <summary>
    /// Signed angle in radians around upVector, positive to the right; Move converts it to degrees
    /// for the dead zone.
    /// </summary>
    float FindAngle(Vector3 fromVector, Vector3 toVector, Vector3 upVector)
    {
        if (toVector == Vector3.zero)
            return 0f;

        float angle = Vector3.Angle(fromVector, toVector);
        Vector3 normal = Vector3.Cross(fromVector, toVector);
        angle *= Mathf.Sign(Vector3.Dot(normal, upVector));
        angle *= Mathf.Deg2Rad;
        return angle;
    }

    IEnumerator WarpCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.01f);

            Vector3 e = agent.nextPosition - transform.position;

            // Every 1.01 s, a gap over 0.5 is closed by warping the agent onto the transform, not
            // by moving the transform.
            if (e.magnitude > 0.5f) agent.Warp(transform.position);
        }
    }

    IEnumerator TraverseRoutine()
    {
        agent.autoTraverseOffMeshLink = false;
        // Polls every 0.01 s; clearing canTraverse ends the loop after the current wait.
        while (canTraverse)
        {
            if (agent.isOnNavMesh && agent.isOnOffMeshLink)
            {
                yield return StartCoroutine(NormalSpeed(agent));
                agent.CompleteOffMeshLink();
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    IEnumerator NormalSpeed(NavMeshAgent agent)
    {
        traversingLink = true;
        Vector3 endPos = agent.currentOffMeshLinkData.endPos;

        // Check if we have a link to jump
        while (Vector3.Distance(agent.transform.position, endPos) > 0.1f)
        {
            // Both the Rigidbody and the transform step toward the link end until within 0.1,
            // after which Update resumes.
            rigid.MovePosition(Vector3.MoveTowards(transform.position, endPos, agent.speed * Time.deltaTime));
            agent.transform.position = Vector3.MoveTowards(agent.transform.position, endPos, agent.speed * Time.deltaTime);

            // "always" look towards the moving direction


            Quaternion q = Quaternion.LookRotation(endPos - this.transform.position);
            agent.transform.rotation = Quaternion.Slerp(agent.transform.rotation, q, Time.deltaTime * 3);
            anim.SetFloat(speedId, agent.speed / speedIncrement, 0.5f, Time.deltaTime);
            yield return null;
        }

        traversingLink = false;
    }

}
