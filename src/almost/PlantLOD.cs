/*
 * Configures the LOD groups of a plant's children. SetupLODOld merges every child group into one
 * new group on this object, combining the renderers of each level, applying the lodLevels
 * thresholds with no fade and then destroying the child groups. SetupLOD instead forces level 1 on
 * each group it finds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    public class PlantLOD : MonoBehaviour
    {
        public float[] lodLevels;
        LODGroup lodGroup;

        public void SetupLODOld()
        {
            LODGroup[] childGroups = gameObject.GetComponentsInChildren<LODGroup>();
            lodGroup = gameObject.AddComponent<LODGroup>();
            // The first child group sets the level count, so every other group and lodLevels must
            // have at least that many levels.
            LOD[] lods = childGroups[0].GetLODs();
            for (int i = 0; i < lods.Length; i++)
            {
                List<Renderer> childRenderers = new List<Renderer>();
                for (int j = 0; j < childGroups.Length; j++)
                {
                    LOD[] childLods = childGroups[j].GetLODs();
                    childRenderers = childRenderers.Concat(childLods[i].renderers.ToList()).ToList();
                }

                lods[i].renderers = childRenderers.ToArray();
                lods[i].fadeTransitionWidth = 0;
                lods[i].screenRelativeTransitionHeight = lodLevels[i];
            }
            lodGroup.SetLODs(lods);

            foreach (LODGroup groups in childGroups)
            {
                Destroy(groups);
            }
        }

        public void SetupLOD()
        {
            LODGroup[] childGroups = gameObject.GetComponentsInChildren<LODGroup>();
            foreach (LODGroup child in childGroups)
            {
                child.ForceLOD(1);
            }
        }

        void RecalculateBounds()
        {
            // Relies on lodGroup, which only SetupLODOld assigns.
            lodGroup.RecalculateBounds();
            lodGroup.ForceLOD(0);
        }
    }
}
