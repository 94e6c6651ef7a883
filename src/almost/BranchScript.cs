/*
 * Grows leaves, crowns and buds along one branch, then removes its own scaffolding. Generate
 * samples heights up the branch, raycasting across the branch model at each height to find its
 * centre, and records temporary leaf-point objects. Each point then gets a whorl of leaves and one
 * crown, buds are stacked at the top, and every new part is registered in the plant's parts list.
 * Afterwards the points, the collider used by the raycasts and this component are destroyed, so
 * Generate is meant to run once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class BranchScript : MonoBehaviour
    {
        /// <summary>
        /// The size properties read the strain, which is only assigned in Generate, so they are
        /// valid only from that call onward.
        /// </summary>
        public virtual float LeafSize
        {
            get
            {
                return strain.leafSize.y;
            }
        }

        public virtual float BudSize
        {
            get
            {
                return strain.budSize.y;
            }
        }

        public virtual Vector3 Scale
        {
            get
            {
                return Vector3.one * strain.plantHeight.y;
            }
        }

        public Transform top;
        public Transform parent;
        public Collider collider;
        public float branchAngle;
        protected List<Transform> leafPoints;
        protected StrainRecipe strain;

        [ContextMenu("Generate Points")]
        public void Generate(Plant plant, StrainRecipe strain, Part parentPart, int leafCount, int budCount)
        {
            this.strain = strain;
            // World-space distance from the branch base to its top; it normalises point heights
            // for the leaf-size curve.
            var height = top.position.y - transform.position.y;
            // Integer division: a leafCount of 10 gives 3 sample intervals, because each point
            // later receives three leaves.
            var pointCount = leafCount / 3;
            this.plant = plant;
            this.parentPart = parentPart;
            leafPoints = new List<Transform>();
            GeneratePoints(height, pointCount);
            for (int i = 0; i < leafPoints.Count; i++)
            {
                var leafSize = strain.leafSizeDistribution.Evaluate((leafPoints[i].position.y - transform.position.y) / height);
                // Leaves and crowns spread from each point toward the next one; the last point has
                // no successor, so it passes itself twice and the lerp stays on that point.
                if (i < leafPoints.Count - 1) 
                {
                    AddLeaves(leafPoints[i], leafPoints[i].transform.position, leafPoints[i + 1].transform.position, leafSize);
                    this.AddCrown(leafPoints[i], leafPoints[i].transform.position, leafPoints[i + 1].transform.position, leafSize);
                } 
                else
                {
                    AddLeaves(leafPoints[i], leafPoints[i].transform.position, leafPoints[i].transform.position, leafSize);
                    this.AddCrown(leafPoints[i], leafPoints[i].transform.position, leafPoints[i].transform.position, leafSize);
                }
            }

            AddBuds(top, budCount);

            // Leaves and crowns were reparented to this transform when created, so destroying the
            // point objects does not take them along.
            DestroyPoints();
            Object.Destroy(collider);
            Destroy(this);
        }

        public virtual void GeneratePoints(float height, int pointCount)
        {
            // Samples pointCount + 1 heights at curve parameters i / pointCount; with pointCount 3
            // these are 1/3, 2/3, 1 and 4/3, so the last sample reads the curve past 1.
            for (int i = 1; i <= pointCount+1; i++)
            {
                var y = height * strain.leafDistribution.Evaluate((float)i/(float)pointCount);
                var basePoint = transform.position + Vector3.up * y;

                RaycastHit hit;
                // The first ray, cast along the branch's right axis, finds one surface of the
                // branch. The second ray starts 10 units further right and casts back to find the
                // opposite surface. A point is only recorded when both rays hit, so leafPoints can
                // hold fewer entries than the number of samples.
                if (Physics.Raycast(basePoint, transform.right, out hit, 20)) 
                {
                    var point1 = hit.point;
                    if (Physics.Raycast(basePoint + transform.right * 10, -transform.right, out hit, 20)) 
                    {
                        var point2 = hit.point;
                        var angle = Vector3.Angle(hit.normal, -transform.right);
                        // The midpoint between the two hits is taken as the branch centre at this
                        // height.
                        var mid = Vector3.Lerp(point1, point2, 0.5f);
                        if (strain.simple) 
                        {
                            AddPointSimple(mid, y);
                        }
                        else
                        {
                            AddPoint(mid, angle);
                        }
                    }
                }
            }
        }

        protected void AddPoint(Vector3 position, float angle)
        {
            var point = new GameObject("LP");
            point.transform.parent = parent;
            point.transform.position = position;
            point.transform.localRotation = Quaternion.Euler(0, 0, angle + 180f);
            leafPoints.Add(point.transform);
        }

        protected void AddPointSimple(Vector3 position, float height)
        {
            var point = new GameObject("LP");
            point.transform.parent = parent;
            point.transform.position = position;
            // Quaternion.Lerp clamps its factor to 0..1, and the factor here is the raw height in
            // world units, so points 1 unit or more above the base take the top's rotation.
            point.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0, 0, branchAngle), top.rotation, height);
            leafPoints.Add(point.transform);
        }
        
        private void DestroyPoints()
        {
            for (int i = 0; i < leafPoints.Count; i++)
            {
                Object.Destroy(leafPoints[i].gameObject);
            }
        }

        private void AddLeaves(Transform parent, Vector3 point1, Vector3 point2, float scale)
        {
            var count = 3;
            for (int i = 0; i < count; i++)
            {
                // Each leaf advances the shared yaw by 120 degrees plus or minus up to 45. After
                // the three leaves, another 60 is added, so the next point's whorl starts offset
                // from this one.
                lastRotation += 360/count + Random.Range(-45f, 45f);
                var rot = Quaternion.Euler(Random.Range(10f, 30f), lastRotation, Random.Range(-15f, 15f));
                // Leaves sit within the first 40% of the way toward the next point.
                var pos = Vector3.Lerp(point1, point2, Random.Range(0f, 0.4f));
                GameObject leaf = Instantiate(this.strain.Leaf, pos, rot, parent);
                leaf.transform.localRotation = rot;
                var part = leaf.AddComponent<Part>();
                // Instantiated under the point for placement, then moved under the branch so the
                // later DestroyPoints call leaves it intact.
                leaf.transform.parent = transform;
                // The last argument is the leaf's local height as a fraction of the top's local
                // height.
                part.Setup(this.parent.parent, Vector3.one * LeafSize * scale * Random.Range(1f, 1.2f), parentPart, 0, leaf.transform.localPosition.y/top.localPosition.y);
                plant.parts.Add(part);
            }
            lastRotation += 360/count/2;
        }

        private void AddCrown(Transform parent, Vector3 point1, Vector3 point2, float scale)
        {
            var rot = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
            var pos = Vector3.Lerp(point1, point2, Random.Range(0.01f, 0.4f));
            GameObject crown = Instantiate(this.strain.Crown, pos, rot, parent);
            crown.transform.localRotation = rot;
            var part = crown.AddComponent<Part>();
            crown.transform.parent = transform;
            // Crowns are drawn at 0.5 to 0.8 of leaf size. The two height fractions passed differ
            // by 0.3.
            part.Setup(this.parent.parent, Vector3.one * LeafSize * scale * Random.Range(0.5f, 0.8f), parentPart, crown.transform.localPosition.y/top.localPosition.y-0.3f, crown.transform.localPosition.y/top.localPosition.y);
            this.plant.parts.Add(part);
        }

        private void AddBuds(Transform parent, int budCount)
        {
            for (int i = 0; i < budCount; i++)
            {
                var rot = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
                var pos = parent.position;
                GameObject bud = Instantiate(this.strain.Bud, pos, rot, parent);
                bud.transform.localRotation = rot;
                // Each later bud is pushed 0.08 units further down its own up axis; the third bud
                // (i = 2) moves 0.16.
                bud.transform.localPosition -= bud.transform.up * (float)i * 0.08f;
                var part = bud.AddComponent<Part>();
                part.Setup(this.parent.parent, Vector3.one * BudSize * Random.Range(0.9f, 1.1f), parentPart, 0.25f, 1);
                this.plant.parts.Add(part);
            }
        }

        /// <summary>
        /// Persists across AddLeaves calls so that consecutive whorls keep rotating around the
        /// branch.
        /// </summary>
        protected float lastRotation;
        private Plant plant;
        private Part parentPart;
    }
}
