/*
 * Keeps the object trailing m_Target at the offset it had in Start, easing each frame a
 * Time.deltaTime * slerpSpeed fraction of the way toward that point.
 */
using UnityEngine;

public class SimpleFollow : MonoBehaviour
{
    public float slerpSpeed = 5f;
    public Transform m_Target;

    private Vector3 m_DefaultOffset;


    private void Start()
    {
        m_DefaultOffset = transform.position - m_Target.transform.position;
    }

    private void Update()
    {
        transform.position = Vector3.Lerp(transform.position, m_Target.transform.position + m_DefaultOffset, Time.deltaTime * slerpSpeed);
    }
}
