using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

[RequireComponent(typeof(RawImage))]
public class BackgroundController:MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private RawImage _image;

    [Header("Settings")]
    [SerializeField]
    private Vector2 repeatCount;
    [SerializeField]
    private Vector2 scroll;
    [SerializeField]
    private Vector2 offset;

    private void Awake()
    {
        if (!this._image)
        {
            this._image = this.GetComponent<RawImage>();
        }

        this._image.uvRect = new Rect(this.offset, this.repeatCount);
    }

    private void Update()
    {
        this.offset += this.scroll * Time.deltaTime;
        this._image.uvRect = new Rect(this.offset, this.repeatCount);
    }
}
