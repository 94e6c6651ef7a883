/*
 * Applies one shared set of DynamicBone settings to every DynamicBone under this object. Start
 * gathers the bones, and Initialize writes weight, damping, elasticity, stiffness, inertia, update
 * mode and end length to each before calling UpdateParameters. When Main.Simple is set and forceOn
 * is off, each bone is disabled instead.
 */
using UnityEngine;

namespace almost
{
    public class BoobShaker : MonoBehaviour
{
    public DynamicBone[] bones;

    [Range(0, 1)]
    public float damping = .1f;

    [Range(0, 1)]
    public float elasticity = .2f;

    [Range(0, 1)]
    public float stiffness = .1f;

    [Range(0, 1)]
    public float intertia = .1f;

    [Range(0, 1)]
    [Space]
    public float weight = 1f;

    public float length = .2f;

    public bool forceOn;

    void Start()
    {
        bones = GetComponentsInChildren<DynamicBone>();
        Initialize();
    }

    /// <summary>
    /// The Update Values context menu reruns this with the current inspector values on the bones
    /// gathered in Start.
    /// </summary>
    [ContextMenu("Update Values")]
    void Initialize()
    {
        for (int i = 0; i < bones.Length; i++)
        {
            // Disabled bones keep their previous settings because the loop moves on before any
            // value is written.
            if (Main.Simple && !forceOn)
            {
                bones[i].enabled = false;
                continue;
            }

            bones[i].SetWeight(weight);
            if (bones[i].m_Damping != damping)
            {
                bones[i].m_Damping = damping;
            }
            if (bones[i].m_Elasticity != elasticity)
            {
                bones[i].m_Elasticity = elasticity;
            }
            if (bones[i].m_Stiffness != stiffness)
            {
                bones[i].m_Stiffness = stiffness;
            }
            if (bones[i].m_Inert != intertia)
            {
                bones[i].m_Inert = intertia;
            }
            bones[i].m_UpdateMode = DynamicBone.UpdateMode.Default;
            bones[i].m_EndLength = length;
            bones[i].UpdateParameters();
        }
    }
}

}
