using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Conditional that reports an agent as stuck when, while following a path, its remaining
    /// distance shrinks by less than minDistance over checkInterval seconds.
    /// </summary>
    public class IsStuck : Conditional
    {
        public float checkInterval = 1f;
        public float minDistance = 0.5f;

        // The NavMeshAgent component attached to the GameObject.
        private NavMeshAgent navMeshAgent;
        /// <summary>
        /// -1 marks that no measuring window is open; the next moving update starts one.
        /// </summary>
        private float lastCheck = -1;
        private float lastDistance;
        // Store all of the components.
        public override void OnAwake()
        {
            navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        }

        // Return success as soon as the agent is stuck.
        public override TaskStatus OnUpdate()
        {
            // Stuck is only judged while the agent has a path and is not stopped; otherwise the
            // window is dropped.
            if (navMeshAgent.hasPath == true && navMeshAgent.isStopped == false)
            {
                if (lastCheck == -1)
                {
                    lastCheck = Time.time;
                    lastDistance = navMeshAgent.remainingDistance;
                }
                // Uses strict <, so the comparison happens on the first update after the interval
                // has fully passed.
                if (lastCheck + checkInterval < Time.time)
                {
                    // With the defaults, starting at remaining 8 at t=10: at t=11.1 a remaining of
                    // 7.8 moves 0.2 < 0.5, so Success; a remaining of 7 moves 1, so a new window
                    // begins.
                    if (lastDistance - navMeshAgent.remainingDistance < minDistance)
                    {
                        // Closing the window after each verdict makes every check measure a fresh
                        // interval.
                        lastCheck = -1;
                        return TaskStatus.Success;
                    }
                    else
                    {
                        lastCheck = -1;
                    }
                }
                // Inside an open window, or right after an unstuck verdict, the result is Failure.
                return TaskStatus.Failure;
            }
            else
            {
                lastCheck = -1;
                return TaskStatus.Failure;
            }
        }

        public override void OnReset()
        {
            // Returns the task to having no open window.
            lastCheck = -1;
        }
    }
}
