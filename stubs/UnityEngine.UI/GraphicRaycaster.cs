// Stand-in for Unity's GraphicRaycaster: hits the raycast-target graphics under its canvas whose world rect (screen pixels, as on an overlay canvas) holds the pointer.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
        public LayerMask blockingMask { get; set; } = -1;
        public override Camera eventCamera => null;

        static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var corners = new Vector3[4];
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.IsActive() || g.rectTransform == null || !BlocksRaycasts(g.transform)) continue;
                g.rectTransform.GetWorldCorners(corners);
                var p = eventData.position;
                if (p.x < Mathf.Min(corners[0].x, corners[2].x) || p.x > Mathf.Max(corners[0].x, corners[2].x)
                    || p.y < Mathf.Min(corners[0].y, corners[2].y) || p.y > Mathf.Max(corners[0].y, corners[2].y)) continue;
                // depth is the index in GetComponentsInChildren order and nothing is sorted,
                // whereas Unity uses each graphic's depth and sorts so the topmost comes first.
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this, depth = i, index = resultAppendList.Count, screenPosition = p, worldPosition = new Vector3(p.x, p.y, g.transform.position.z) });
            }
        }
    }
}
