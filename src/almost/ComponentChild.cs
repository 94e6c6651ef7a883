/*
 * Places an attached piece against a surface found by a short raycast from an anchor, and switches
 * it to a broken look when OnBroke is called.
 */
using UnityEngine;

namespace almost
{
    public class ComponentChild : MonoBehaviour
    {
        public enum Placement
        {
            Top,
            Bottom
        }

        public LayerMask targetLayer;
        public bool useExactAnchorPos;
        Transform anchor;
        public GameObject brokeParticles;
        public Placement placement;
        public void Place(Transform anchor)
        {
            this.anchor = anchor;
            RaycastHit hit;
            // The ray starts 0.1 above the anchor and looks up or down according to placement, up
            // to 10 units; the anchor position itself is used when exact placement is asked for or
            // nothing is hit.
            if (!useExactAnchorPos && Physics.Raycast(anchor.position + Vector3.up * 0.1f,
                    placement == Placement.Top ? Vector3.up : Vector3.down, out hit, 10f, targetLayer,
                    QueryTriggerInteraction.Ignore))
            {
                transform.position = hit.point;
            }
            else
            {
                transform.position = anchor.position;
            }

            transform.rotation = anchor.rotation;
        }

        public void OnBroke()
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                r.material.SetColor("_EmissionColor", Color.black);
            }

            // The particles only show when the quality setting is above zero.
            if(Singleton<GameSettingManager>.Instance.Quality>0)
                brokeParticles?.SetActive(true);
        }
    }
}
