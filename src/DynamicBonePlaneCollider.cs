/*
 * Keeps Dynamic Bone particles on one side of a plane and draws that plane's normal as a gizmo;
 * the plane's normal is one of the collider transform's axes, and it passes through m_Center in
 * world space.
 */
using UnityEngine;

[AddComponentMenu("Dynamic Bone/Dynamic Bone Plane Collider")]
public class DynamicBonePlaneCollider : DynamicBoneColliderBase
{
	private void OnValidate()
	{
	}

	/// <summary>
	/// A particle on the forbidden side is projected back onto the plane: Outside keeps particles
	/// on the normal's positive side, and any other bound keeps them on the negative side. Example:
	/// Outside with a distance of -0.2 moves the particle 0.2 along the normal and returns true.
	/// </summary>
	public override bool Collide(ref Vector3 particlePosition, float particleRadius)
	{
		Vector3 up = Vector3.up;
		switch (m_Direction)
		{
		case Direction.X:
			up = base.transform.right;
			break;
		case Direction.Y:
			up = base.transform.up;
			break;
		case Direction.Z:
			up = base.transform.forward;
			break;
		}
		Vector3 center = base.transform.TransformPoint(m_Center);
		Plane plane = new Plane(up, center);
		float distanceToPoint = plane.GetDistanceToPoint(particlePosition);
		if (m_Bound == Bound.Outside)
		{
			if (distanceToPoint < 0f)
			{
				particlePosition -= up * distanceToPoint;
				return true;
			}
		}
		else if (distanceToPoint > 0f)
		{
			particlePosition -= up * distanceToPoint;
			return true;
		}
		return false;
	}

	private void OnDrawGizmosSelected()
	{
		if (!base.enabled)
		{
			return;
		}
		if (m_Bound == Bound.Outside)
		{
			Gizmos.color = Color.yellow;
		}
		else
		{
			Gizmos.color = Color.magenta;
		}
		Vector3 up = Vector3.up;
		switch (m_Direction)
		{
		case Direction.X:
			up = base.transform.right;
			break;
		case Direction.Y:
			up = base.transform.up;
			break;
		case Direction.Z:
			up = base.transform.forward;
			break;
		}
		Vector3 vector = base.transform.TransformPoint(m_Center);
		Gizmos.DrawLine(vector, vector + up);
	}
}
