// Stand-in for Unity's NavMesh queries on a flat world where every point is on the mesh (in every area): sampling returns the point, paths are straight lines.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
    public enum NavMeshObstacleShape { Capsule, Box }
    public enum OffMeshLinkType { LinkTypeManual, LinkTypeDropDown, LinkTypeJumpAcross }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public struct NavMeshQueryFilter
    {
        float[] costs;
        public int agentTypeID { get; set; }
        public int areaMask { get; set; }
        public float GetAreaCost(int areaIndex) => costs == null ? 1f : costs[areaIndex];
        public void SetAreaCost(int areaIndex, float cost) { if (costs == null) { costs = new float[32]; for (int i = 0; i < 32; i++) costs[i] = 1f; } costs[areaIndex] = cost; }
    }

    public struct NavMeshBuildSettings
    {
        public int agentTypeID { get; set; }
        public float agentRadius { get; set; }
        public float agentHeight { get; set; }
        public float agentSlope { get; set; }
        public float agentClimb { get; set; }
    }

    public struct OffMeshLinkData
    {
        public bool valid { get; internal set; }
        public bool activated { get; internal set; }
        public OffMeshLinkType linkType { get; internal set; }
        public Vector3 startPos { get; internal set; }
        public Vector3 endPos { get; internal set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] cornerList = new Vector3[0];
        public Vector3[] corners => (Vector3[])cornerList.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = Mathf.Min(results.Length, cornerList.Length);
            System.Array.Copy(cornerList, results, n);
            return n;
        }
        public void ClearCorners() { cornerList = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
        internal void SetStraight(Vector3 from, Vector3 to) { cornerList = new[] { from, to }; status = NavMeshPathStatus.PathComplete; }
        internal float Length { get { float d = 0f; for (int i = 1; i < cornerList.Length; i++) d += Vector3.Distance(cornerList[i - 1], cornerList[i]); return d; } }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        static readonly List<string> areas = new List<string> { "Walkable", "Not Walkable", "Jump" };
        static readonly float[] areaCosts = { 1f, 1f, 2f };

        public static int pathfindingIterationsPerFrame { get; set; } = 100;
        public static float avoidancePredictionTime { get; set; } = 2f;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // This ignores maxDistance and areaMask and always succeeds with mask 1; Unity returns
            // false when no navmesh point in the mask lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, NavMeshQueryFilter filter) => SamplePosition(sourcePosition, out hit, maxDistance, filter.areaMask);

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshQueryFilter filter, NavMeshPath path) => CalculatePath(sourcePosition, targetPosition, filter.areaMask, path);

        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            // This always reports an unblocked line and returns false; Unity returns true when the
            // line meets a navmesh boundary before the target.
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.up, distance = Vector3.Distance(sourcePosition, targetPosition), mask = 1, hit = false };
            return false;
        }
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            // This always fails with the source position and an infinite distance; Unity returns
            // true with the nearest boundary point when the position is on a navmesh.
            hit = new NavMeshHit { position = sourcePosition, distance = float.PositiveInfinity };
            return false;
        }

        public static int GetAreaFromName(string areaName)
        {
            if (string.IsNullOrEmpty(areaName)) return -1;
            // Unity returns -1 for a name it doesn't know, but this stub adds the name as a new
            // area, up to 32 in all, so the first new name gets index 3.
            int i = areas.IndexOf(areaName);
            if (i >= 0) return i;
            if (areas.Count >= 32) return -1;
            areas.Add(areaName);
            return areas.Count - 1;
        }
        public static float GetAreaCost(int areaIndex) => areaIndex < areaCosts.Length ? areaCosts[areaIndex] : 1f;

        public static int GetSettingsCount() => 1;
        public static NavMeshBuildSettings GetSettingsByIndex(int index) => index == 0 ? GetSettingsByID(0) : new NavMeshBuildSettings { agentTypeID = -1 };
        public static NavMeshBuildSettings GetSettingsByID(int agentTypeID) => new NavMeshBuildSettings { agentTypeID = agentTypeID, agentRadius = 0.5f, agentHeight = 2f, agentSlope = 45f, agentClimb = 0.75f };
        public static string GetSettingsNameFromID(int agentTypeID) => agentTypeID == 0 ? "Humanoid" : null;
        public static void RemoveAllNavMeshData() { }
    }
}
