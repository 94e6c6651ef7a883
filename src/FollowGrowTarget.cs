/*
 * Each frame sets the local position, relative to the parent, to the vector last passed to
 * SetTarget, which is zero before any call.
 */
using UnityEngine;

public class FollowGrowTarget : MonoBehaviour
{
    private Vector3 target;
    private Transform m_Transform;

    private void Awake()
    {
        m_Transform = transform;
    }

    public void SetTarget(Vector3 target)
    {
        this.target = target;
    }

    private void Update()
    {
        m_Transform.localPosition = target;
    }
}
