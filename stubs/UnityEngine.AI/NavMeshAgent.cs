// Stand-in for Unity's NavMeshAgent and NavMeshObstacle: an enabled agent with a destination moves straight toward it at its speed each frame (the mesh is flat and everywhere).
namespace UnityEngine.AI
{
    public class NavMeshAgent : MonoBehaviour
    {
        readonly NavMeshPath m_Path = new NavMeshPath();
        readonly float[] areaCosts = { 1f, 1f, 2f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
        Vector3 simPos;
        bool placed;
        Vector3 m_Destination;
        Vector3 m_Velocity;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int agentTypeID { get; set; }
        public bool isStopped { get; set; }

        /// <summary>
        /// Any active and enabled agent counts as on the NavMesh in this stub, while Unity requires
        /// the agent to be bound to a baked NavMesh.
        /// </summary>
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public OffMeshLinkData currentOffMeshLinkData => default;
        public OffMeshLinkData nextOffMeshLinkData => default;
        public bool hasPath { get; private set; }
        /// <summary>
        /// Never pending here, because SetDestination builds a straight two-point path at once;
        /// Unity may compute a path over several frames.
        /// </summary>
        public bool pathPending => false;
        public bool isPathStale => false;
        public NavMeshPathStatus pathStatus => m_Path.status;
        public Vector3 pathEndPosition => hasPath ? m_Destination : simPos;
        public Vector3 steeringTarget => hasPath ? m_Destination : simPos;
        public float remainingDistance => hasPath ? Vector3.Distance(Position, m_Destination) : 0f;
        public Vector3 destination { get => hasPath ? m_Destination : Position; set => SetDestination(value); }
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 desiredVelocity => hasPath && !isStopped && remainingDistance > stoppingDistance ? (m_Destination - Position).normalized * speed : Vector3.zero;
        public Vector3 nextPosition { get => Position; set => simPos = value; }
        public NavMeshPath path
        {
            get { var p = new NavMeshPath { cornerList = m_Path.cornerList.Length > 0 ? new[] { Position, m_Destination } : new Vector3[0], status = m_Path.status }; return p; }
            set => SetPath(value);
        }

        Vector3 Position => placed ? simPos : transform.position;

        bool Active(string call)
        {
            if (isOnNavMesh) return true;
            Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Active("SetDestination")) return false;
            m_Destination = target;
            m_Path.SetStraight(Position, target);
            hasPath = true;
            return true;
        }

        public bool SetPath(NavMeshPath newPath)
        {
            if (!Active("SetPath")) return false;
            if (newPath == null || newPath.cornerList.Length == 0 || newPath.status == NavMeshPathStatus.PathInvalid) { ResetPath(); return false; }
            return SetDestination(newPath.cornerList[newPath.cornerList.Length - 1]);
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!Active("CalculatePath")) return false;
            return NavMesh.CalculatePath(Position, targetPosition, areaMask, path);
        }

        public void ResetPath() { hasPath = false; m_Path.ClearCorners(); m_Velocity = Vector3.zero; }
        /// <summary>
        /// Always returns true here, while Unity's Warp returns false when no NavMesh lies near the
        /// given position.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            simPos = newPosition;
            placed = true;
            transform.position = newPosition;
            ResetPath();
            return true;
        }
        public void Move(Vector3 offset) { simPos = Position + offset; placed = true; if (updatePosition) transform.position = simPos; }
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;
        public void CompleteOffMeshLink() { }
        public void ActivateCurrentOffMeshLink(bool activated) { }
        public float GetAreaCost(int areaIndex) => areaCosts[areaIndex];
        public void SetAreaCost(int areaIndex, float areaCost) => areaCosts[areaIndex] = areaCost;
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) => NavMesh.Raycast(Position, targetPosition, out hit, areaMask);
        public bool FindClosestEdge(out NavMeshHit hit) => NavMesh.FindClosestEdge(Position, out hit, areaMask);
        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit) => NavMesh.SamplePosition(Position, out hit, maxDistance, areaMask);

        void OnEnable() { simPos = transform.position; placed = true; }
        void OnDisable() { ResetPath(); placed = false; }

        /// <summary>
        /// The agent moves straight toward the destination at a constant speed. This stub ignores
        /// acceleration and obstacle avoidance, unlike Unity's agent, which follows path corners
        /// and speeds up and slows down.
        /// </summary>
        void Update()
        {
            if (updatePosition) simPos = transform.position;
            placed = true;
            if (!hasPath || isStopped) { m_Velocity = Vector3.zero; return; }
            var to = m_Destination - simPos;
            float dist = to.magnitude;
            float step = speed * Time.deltaTime;
            if (dist <= stoppingDistance || dist <= 1e-4f)
            {
                m_Velocity = Vector3.zero;
                if (dist <= 1e-4f) { simPos = m_Destination; hasPath = false; }
            }
            else
            {
                float travel = autoBraking ? Mathf.Min(step, dist) : step;
                var dir = to / dist;
                simPos += dir * Mathf.Min(travel, dist);
                m_Velocity = Time.deltaTime > 0f ? dir * (Mathf.Min(travel, dist) / Time.deltaTime) : Vector3.zero;
                if (updateRotation)
                {
                    var flat = new Vector3(dir.x, 0f, dir.z);
                    if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
                }
            }
            if (updatePosition) transform.position = simPos;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Box;
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public bool carving { get; set; }
        public bool carveOnlyStationary { get; set; } = true;
        public float carvingMoveThreshold { get; set; } = 0.1f;
        public float carvingTimeToStationary { get; set; } = 0.5f;
    }
}
