using UnityEngine;

/// <summary>
/// Sizes its RectTransform to the box around its active child RectTransforms plus padding, on
/// the axes it fits. Callers call RefreshSize after they change the content.
/// </summary>
public class CustomContentFitter : MonoBehaviour
{
    public bool fitWidth;
    public bool fitHeight = true;
    public Vector2 padding;

    public void RefreshSize()
    {
        RectTransform rt = transform as RectTransform;
        if (rt == null)
            return;
        bool any = false;
        Vector2 min = Vector2.zero, max = Vector2.zero;
        for (int i = 0; i < rt.childCount; i++)
        {
            RectTransform child = rt.GetChild(i) as RectTransform;
            if (child == null || !child.gameObject.activeSelf)
                continue;
            Rect r = child.rect;
            Vector2 childMin = child.anchoredPosition + r.min, childMax = child.anchoredPosition + r.max;
            min = any ? Vector2.Min(min, childMin) : childMin;
            max = any ? Vector2.Max(max, childMax) : childMax;
            any = true;
        }
        Vector2 size = (any ? max - min : Vector2.zero) + padding * 2;
        rt.sizeDelta = new Vector2(fitWidth ? size.x : rt.sizeDelta.x, fitHeight ? size.y : rt.sizeDelta.y);
    }
}
