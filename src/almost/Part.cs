/*
 * Scales one plant part as growth advances, either straight from the plant's percentage or, when
 * the part is chained to a parent part, from how far that parent has grown past a start point.
 * Setup must run first, because it caches the transform, reparents the part, picks the start point
 * and span, and sets the LOD thresholds.
 */
using UnityEngine;

namespace almost{
    public class Part : MonoBehaviour
    {
        public Transform parent;
        public Vector3 scale;
        private GrowManager growManager;
        private Unity.Mathematics.float3 targetScale;
        private Part refPart;
        private float refPercent;
        private float totPercent;
        public float Percent;

        private Transform mTransform;
        public void Setup(Transform myParent, Vector3 myScale, Part parentPart, float startGrowPercent, float growPercent)
        {
            mTransform = transform;
            parent = myParent;
            transform.parent = parent;
            refPart = parentPart;
            // Subtracting a value in [-0.2, 0] adds up to 0.2, so the start point lands between
            // startGrowPercent and 0.2 above it.
            refPercent = startGrowPercent - Random.Range(-0.2f, 0);
            // The span never runs past 1, so a start of 0.6 with growPercent 0.5 gives a span of
            // 0.4.
            if (1 - refPercent < growPercent)
            {
                totPercent = 1 - refPercent;
            }
            else
            {
                totPercent = growPercent;
            }
            // Divides every axis by the parent part's x scale alone, so myScale 2 under a parent
            // part scaled 4 gives 0.5.
            scale = myScale * 1 / (refPart != null ? refPart.scale.x : 1f);
            SetLOD();
        }

        private void SetLOD()
        {
            LODGroup lodGroup = gameObject.GetComponent<LODGroup>();
            if (lodGroup == null)
            {
                return;
            }
            LOD[] lods = lodGroup.GetLODs();
            // Expects at least two LODs: the first is used only when the part is taller than the
            // screen, and the second is used down to 1% of screen height.
            lods[0].screenRelativeTransitionHeight = 1;
            lods[1].screenRelativeTransitionHeight = 0.01f;
            lodGroup.SetLODs(lods);
        }

        public Scales GetScales()
        {
            // Packs the parent transform's local scale and this part's scale into a Scales value
            // with Unity.Mathematics fields.
            return new Scales
            {
                parentScale = new Unity.Mathematics.float3(parent.transform.localScale.x, parent.transform.localScale.y, parent.transform.localScale.z),
                myScale = new Unity.Mathematics.float3(scale.x, scale.y, scale.z)
            };
        }
        public void SetScale(float percent)
        {
            UpdateScale(scale * percent);
        }

        public void UpdateScale(Vector3 newScale)
        {
            mTransform.localScale = newScale;
        }

        public void OnGrow(float percent)
        {
            if (refPart == null)
            {
                Percent = percent;
            }
            else
            {
                // A chained part follows its parent's Percent, so a start of 0.6 with a span of
                // 0.4 and the parent at 0.8 gives 0.5, and a parent below 0.6 gives a negative
                // value that clamps to 0.
                Percent = ((refPart.Percent) - refPercent) / totPercent;
            }
            SetScale(Mathf.Clamp(Percent, 0, 1));
        }
    }
    public struct SingleGrowo : Unity.Jobs.IJob
    {
        public Unity.Mathematics.float3 myScale;
        public Unity.Mathematics.float3 parentScale;
        public float percentage;
        public void Execute()
        {

            Unity.Mathematics.float3 newScale = myScale;
            newScale.x *= 1 / parentScale.x;
            newScale.y *= 1 / parentScale.y;
            newScale.z *= 1 / parentScale.z;
        }
    }
}
