/*
 * Stem variant of a branch that takes its sizes from the x components of the strain's ranges and
 * places points up its height along the strain's distribution curve.
 */
using UnityEngine;

namespace almost
{
    public class StemScript : BranchScript
    {
        public override float LeafSize => strain.leafSize.x;
        public override float BudSize => strain.budSize.x;
        public override Vector3 Scale => Vector3.one * strain.plantHeight.x;
        public override void GeneratePoints(float height, int pointCount)
        {
            for (int i = 1; i <= pointCount; i++)
            {
                // Because i starts at 1, four points sample the curve at 0.25, 0.5, 0.75 and 1,
                // and a pointCount of zero adds no points.
                float h = height * strain.leafDistribution.Evaluate((float)i / pointCount);
                Vector3 pos = transform.position + Vector3.up * h;
                AddPointSimple(pos, h);
            }
        }
    }
}
