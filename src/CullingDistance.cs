/*
 * Builds a per-layer cull distance table for the main camera at start: each entry's distance goes
 * to every layer set in its mask, later entries overwrite earlier ones, and unset layers stay 0,
 * which Unity treats as the camera's far clip plane.
 */
using System.Collections.Generic;
using UnityEngine;

public class CullingDistance : MonoBehaviour
{
    public LayerCulling[] cullingSettings;
    // Start is called before the first frame update
    void Start()
    {
        int numLayers = 32;
        float[] distances = new float[numLayers];
        foreach(LayerCulling l in cullingSettings)
        {
            List<int> layerIndices = GetAllLayerMaskInspectorIndex(l.layer);
            foreach(int i in layerIndices)
            {
                distances[i] = l.cullDistance;
            }
        }
        Camera.main.layerCullDistances = distances;

    }

    public List<int> GetAllLayerMaskInspectorIndex(LayerMask _mask)
    {
        List<int> layers = new List<int>();
        int mask = _mask.value;
        for (int i = 0; i < 32; i++)
        {
            // Mask value 10 (bits 1 and 3) yields [1, 3].
            int a = 1 << i;
            if ((a & mask) != 0) // bitwise AND
            layers.Add(i);
        }

        return layers;

    }
}

[System.Serializable]
public class LayerCulling
{
    public LayerMask layer;
    public float cullDistance;
}
