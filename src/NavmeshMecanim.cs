/*
 * Drives an Animator's Speed and Turn parameters from a NavMeshAgent that does not move the
 * transform. While the base layer plays Locomotion and no link is being crossed, Update does three
 * things. It feeds the transform back to the agent and sets Turn from the signed heading angle. It
 * then either holds Speed at zero to turn in place, or moves through a CharacterController, a
 * Rigidbody or, lacking both, the agent. TraverseRoutine and NormalSpeed cross off-mesh links by
 * moving the transform directly, with traversingLink pausing Update meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavmeshMecanim : MonoBehaviour {

    public float rotateBeforeMoveAngle = 45.0f;
    [HideInInspector]
    public Animator anim;

    public float speedIncrement = 3.0f;
    string locomotion = "Locomotion";

    NavMeshAgent agent;
    Rigidbody rigid;
    CharacterController controller;

    int speedId;
    int turnId;

    bool traversingLink = false;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        rigid = GetComponent<Rigidbody>();
        anim = GetComponentInChildren<Animator>();
        controller = GetComponent<CharacterController>();

        speedId = Animator.StringToHash("Speed");
        turnId = Animator.StringToHash("Turn");

        // Integer Random.Range excludes the max, so priorities fall in 40–79.
        agent.avoidancePriority = Random.Range(40, 80);

        agent.updatePosition = false;
        agent.updateRotation = true;
        
        anim.applyRootMotion = false;
    }

    public void Init(float speed)
    {
        speedIncrement = speed;
        anim = GetComponentInChildren<Animator>();
        anim.applyRootMotion = false;
    }
    

    void Update()
    {
        if (!anim || !agent || traversingLink) { return; }

        if (!anim.GetCurrentAnimatorStateInfo(0).IsName(locomotion)) { return; }

        // With updatePosition off, the agent's simulated position is pinned to the real transform
        // each frame.
        agent.nextPosition = transform.position;
       
        float velocity = Vector3.Project(agent.desiredVelocity, transform.forward).magnitude;
        float turn = FindAngle(transform.forward, agent.desiredVelocity, transform.up);

        anim.SetFloat(turnId, turn, .1f, Time.deltaTime);

        var destination = agent.destination;
        float angle = Mathf.Abs(Vector3.Angle(transform.forward, agent.desiredVelocity));
        // Example: with the default 45°, a desired direction 60° off forward damps Speed to zero.
        // The agent's rotation (updateRotation is on) then turns it until the angle is within 45°.
        if (angle > rotateBeforeMoveAngle)
        {
            agent.updatePosition = false;
            anim.SetFloat(speedId, 0f, 0.5f, Time.deltaTime);
        }
        else
        {
            // Once the last branch hands movement to the agent, updatePosition stays true and this
            // block is skipped until a wide turn resets it.
            if (!agent.updatePosition)
            {
                if (controller != null)
                {
                    controller.SimpleMove(agent.desiredVelocity);
                }
                else if (rigid != null)
                {
                    if (rigid.isKinematic)
                    {
                        rigid.MovePosition(transform.position + agent.desiredVelocity * Time.deltaTime);
                    }
                    else
                    {
                        rigid.velocity = agent.desiredVelocity;
                    }
                }
                else
                {
                    agent.updatePosition = true;
                }
            }
            // Speed is desired speed over speedIncrement: 4.5 with the default 3 gives 1.5.
            anim.SetFloat(speedId, agent.desiredVelocity.magnitude / speedIncrement, 0.5f, Time.deltaTime);
        }
    }
    /// <summary>
    /// Signed angle in radians around upVector: a target 90° to the right gives +π/2 (about 1.571),
    /// to the left −π/2, and a zero target 0.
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

    IEnumerator TraverseRoutine()
    {
        agent.autoTraverseOffMeshLink = false;
        while (true)
        {
            if (agent.isOnOffMeshLink)
            {
                yield return StartCoroutine(NormalSpeed(agent));
                agent.CompleteOffMeshLink();
            }
            yield return null; // Wait for a frame
        }
    }

    IEnumerator NormalSpeed(NavMeshAgent agent)
    {
        traversingLink = true;
        // The loop ends when MoveTowards lands exactly on endPos, which is raised by baseOffset.
        Vector3 endPos = agent.currentOffMeshLinkData.endPos + Vector3.up * agent.baseOffset;

        // Check if we have a link to jump
        while (agent.transform.position != endPos)
        {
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
