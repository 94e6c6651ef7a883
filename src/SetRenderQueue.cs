/*
 * On Awake, gives each material instance the queue at its index, stopping at the shorter array. By
 * default only the first material gets 3000.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    [SerializeField] protected int[] m_queues = new int[] { 3000 };

    protected void Awake() {
        var materials = GetComponent<Renderer>().materials;
        for (int i = 0; i < materials.Length && i < m_queues.Length; ++i)
            materials[i].renderQueue = m_queues[i];
    }
}
