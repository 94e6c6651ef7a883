/*
 * A MoveTowardsLocation that UseObject keeps only while CanMoveTowards holds. When checkObstacles
 * is set, no collider on obstacleLayers may overlap a sphere above the target. When checkNavmesh
 * is set, a nav mesh point must lie within 0.5 units.
 */
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using UnityEngine;
using UnityEngine.AI;

public class MoveTowardsUseLocation : MoveTowardsLocation
{
	public bool checkObstacles;
	public bool checkNavmesh;
	public LayerMask obstacleLayers;
	public float obstacleCheckRadius = 0.3f;
	public bool usedByInteract;

	public bool CanMoveTowards
	{
		get
		{
			if(checkObstacles)
			{
				// The sphere centre sits radius plus 0.3 above the target. With the default radius
				// of 0.3, that is a 0.3 sphere centred 0.6 up, clear of the floor.
				if(Physics.OverlapSphere(TargetPosition + Vector3.up * (obstacleCheckRadius + 0.3f), obstacleCheckRadius, obstacleLayers).Length > 0)
				{
					return false;
				}
			}
			if(checkNavmesh)
			{
				if(!NavMesh.SamplePosition(TargetPosition, out NavMeshHit hit, 0.5f, NavMesh.AllAreas))
				{
					return false;
				}
			}
			return true;
		}
	}
}
