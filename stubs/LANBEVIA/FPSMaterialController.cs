// Stand-in for LANBEVIA's first-person body-part hider: renderer entries per body part, shown or hidden by enabling their renderers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANBEVIA
{
    [Flags]
    public enum FPSBodyPart { None = 0, Head = 1, Arms = 2, Body = 4, Legs = 8 }

    [Serializable]
    public class RendererEntry
    {
        public Renderer renderer;
        public FPSBodyPart bodyPart;
    }

    public class FPSMaterialController : MonoBehaviour
    {
        public List<RendererEntry> renderers = new List<RendererEntry>();
        public FPSBodyPart hiddenInFirstPerson = FPSBodyPart.Head | FPSBodyPart.Arms;
        public bool FirstPerson { get; private set; }

        public void ShowBodyPart(FPSBodyPart part) => SetVisible(part, true);
        public void HideBodyPart(FPSBodyPart part) => SetVisible(part, false);

        public void OnPerspectiveChanged(bool firstPerson)
        {
            FirstPerson = firstPerson;
            foreach (var e in renderers)
                if (e?.renderer != null && (e.bodyPart & hiddenInFirstPerson) != 0) e.renderer.enabled = !firstPerson;
        }

        void SetVisible(FPSBodyPart part, bool visible)
        {
            foreach (var e in renderers)
                if (e?.renderer != null && (e.bodyPart & part) != 0) e.renderer.enabled = visible;
        }
    }
}
