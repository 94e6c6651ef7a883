// Stand-in for Dynamic Bone and its collider base: components that keep their physics settings; no bones are simulated.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public enum UpdateMode { Normal, AnimatePhysics, UnscaledTime, Default }

    public Transform m_Root;
    public float m_UpdateRate = 60f;
    public UpdateMode m_UpdateMode = UpdateMode.Default;
    public float m_Damping = 0.1f, m_Elasticity = 0.1f, m_Stiffness = 0.1f, m_Inert, m_Radius;
    public float m_EndLength;
    public Vector3 m_EndOffset, m_Gravity, m_Force;
    float weight = 1f;

    public void SetWeight(float w) => weight = w;
    public float GetWeight() => weight;
    /// <summary>
    /// Empty in this stub. In Dynamic Bone, this reapplies changed settings to the simulated
    /// particles.
    /// </summary>
    public void UpdateParameters() { }
}

public abstract class DynamicBoneColliderBase : MonoBehaviour
{
    public enum Direction { X, Y, Z }
    public enum Bound { Outside, Inside }

    public Direction m_Direction = Direction.Y;
    public Vector3 m_Center = Vector3.zero;
    public Bound m_Bound = Bound.Outside;

    public abstract bool Collide(ref Vector3 particlePosition, float particleRadius);
}
