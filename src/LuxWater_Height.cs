/*
 * Samples a water material's Gerstner wave displacement to give a surface height at a transform.
 * Start reads the wave parameters once; GetHeight can re-read them on every call. The last
 * displacement stays in Offset and is subtracted from the next sample position, so each result
 * depends on the previous call.
 */
using UnityEngine;

public class LuxWater_Height : Singleton<LuxWater_Height>
{

    public Material WaterMaterial;
    public float TimeOffset;
    public bool UpdateWaterMaterialPerFrame = false;
    public Vector3 Damping = new Vector3(0.3f, 1f, 0.3f);
    [Space(8)]
    public bool AddCircleAnim = false;
    public float Radius = 6.0f;
    public float Speed = 1.0f;

    [Space(8)]
    public Transform[] ManagedWaterProjectors;

    [Header("Debug")]
    public float MaxDisp = 0.0f;


    Vector3 Offset = Vector3.zero;

    LuxWaterUtils.GersterWavesDescription Description;
   
    void Start()
    {
        LuxWaterUtils.GetGersterWavesDescription(ref Description, WaterMaterial);
    }


    /***** Simple retrieval of height level */
    public float GetHeight(Transform trans)
    {

        if (UpdateWaterMaterialPerFrame)
            LuxWaterUtils.GetGersterWavesDescription(ref Description, WaterMaterial);

        Vector3 worldPos = trans.position;
        worldPos -= Offset;

        if (AddCircleAnim)
        {
            worldPos.x += Mathf.Sin(Time.time * Speed) * Time.deltaTime * Radius;
            worldPos.z += Mathf.Cos(Time.time * Speed) * Time.deltaTime * Radius;
        }

		Offset = LuxWaterUtils.GetGestnerDisplacement(worldPos, Description, TimeOffset);

        // Each axis is scaled by 1 + Damping: with the default Damping.y of 1, a vertical
        // displacement of 0.4 becomes 0.8.
        Offset.x += Offset.x * Damping.x;
        Offset.y += Offset.y * Damping.y;
        Offset.z += Offset.z * Damping.z;

        return Offset.y + 53;
    }
}
