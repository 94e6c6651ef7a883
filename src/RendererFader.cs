using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tints the renderers of a moved object while it can't be placed and gives them back their own
/// colours afterwards. A null target has no renderers and does nothing.
/// </summary>
public class RendererFader
{
    public Color fadeColor = new Color(1f, 0.3f, 0.3f, 0.5f);
    readonly Renderer[] renderers;
    readonly List<Material> materials = new List<Material>();
    readonly List<Color> colors = new List<Color>();

    public RendererFader(GameObject target)
    {
        renderers = target != null ? target.GetComponentsInChildren<Renderer>() : new Renderer[0];
    }

    public bool IsFaded { get; private set; }

    /// <summary>
    /// The colours are taken when the fade starts, so changes made while unfaded are kept.
    /// </summary>
    public void SetFade(bool fade)
    {
        if (fade == IsFaded)
            return;
        IsFaded = fade;
        if (fade)
        {
            materials.Clear();
            colors.Clear();
            foreach (Renderer r in renderers)
            {
                if (r == null)
                    continue;
                foreach (Material m in r.materials)
                {
                    if (m == null || !m.HasProperty("_Color"))
                        continue;
                    materials.Add(m);
                    colors.Add(m.color);
                    m.color = m.color * fadeColor;
                }
            }
        }
        else
        {
            for (int i = 0; i < materials.Count; i++)
                if (materials[i] != null)
                    materials[i].color = colors[i];
        }
    }
}
