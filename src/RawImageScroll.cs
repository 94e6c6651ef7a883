/*
 * Scrolls a RawImage's texture sideways by shifting its UV rect every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageScroll : MonoBehaviour
{
    public RawImage image;
    public float speed;

    void Update()
    {
        var rect = image.uvRect;
        // Unscaled time keeps it scrolling even when Time.timeScale is zero.
        rect.x += Time.unscaledDeltaTime * speed;
        image.uvRect = rect;
    }
}
