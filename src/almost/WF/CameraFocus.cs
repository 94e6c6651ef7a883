/*
 * Frames an orthographic camera on the horizontal span covered by shelf renderers. Shelf messages
 * widen hBounds, and FocusRoutine then sizes and positions the camera from that span and the
 * render texture's aspect. It snaps in one step when shelves are first ready and eases in when new
 * shelves arrive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using com.ootii.Messages;


namespace almost.WF
{
    public class CameraFocus : MonoBehaviour
    {
        #region PublicVars
        public MR mr;
        public RenderTexture renderTexture;
        public Camera camera;

        public float width, height;

        public float screenRatio;

        public float targetRatio;
        public float bounds;
        #endregion

        #region PrivateVars
        /// <summary>
        /// x holds the leftmost and y the rightmost renderer edge seen so far. Because both start
        /// at zero, the span always includes x = 0.
        /// </summary>
        public Vector2 hBounds = Vector2.zero;
        public Vector3 focus = Vector3.zero;
        #endregion
        #region Core

        void Awake()
        {
            mr.camera = GetComponent<Camera>();
        }

        void OnEnable()
        {
            MessageDispatcher.AddListener("onShelvesReady", OnShelvesReady);
            MessageDispatcher.AddListener("onNewShelfAdded", OnNewShelfAdded);
            MessageDispatcher.AddListener("onGameReset", OnReset);
        }

        void OnReset(IMessage rMessage)
        {
            hBounds = Vector2.zero;
        }
        void OnShelvesReady(IMessage rMessage)
        {
            // Cancels any focus still animating so that it cannot override the instant snap.
            StopAllCoroutines();
            StartCoroutine(FocusRoutine(true));
        }

        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onNewShelfAdded", OnNewShelfAdded);
            MessageDispatcher.RemoveListener("onShelvesReady", OnShelvesReady);
        }

        void OnNewShelfAdded(IMessage message)
        {
            ShelfScript shelf = message.Data as ShelfScript;

            if (shelf.mainRenderer.bounds.min.x < hBounds.x)
            {
                hBounds.x = shelf.mainRenderer.bounds.min.x;
                FocusCamera();
            }
            if (shelf.mainRenderer.bounds.max.x > hBounds.y)
            {
                hBounds.y = shelf.mainRenderer.bounds.max.x;
                FocusCamera();
            }

        }

        public void FocusCamera()
        {
            StartCoroutine(FocusRoutine(false));
        }

        IEnumerator FocusRoutine(bool instant)
        {
            yield return new WaitForEndOfFrame();

            float ratio = (float)renderTexture.height / (float)renderTexture.width;

            // Example: a 1080×2160 texture gives ratio 2 and margin 1.2. With hBounds (-3, 5),
            // width is 9.2, orthoSize is 9.2 (half the view height, so the view is 9.2 wide),
            // focus.x is 1 and focus.y is 4.14.
            float margin = (2.2f - ratio) * 6;
            width = hBounds.y - hBounds.x + margin;
            float orthoSize = width * ratio * 0.5f;
            focus.x = Mathf.Lerp(hBounds.x - margin, hBounds.y + margin, 0.5f);
            focus.y = orthoSize * 0.45f;
            focus.z = -10;

            // When instant, t starts at 1, so a single Lerp with t clamped past 1 snaps to the
            // target. Otherwise t grows by 0.1 per second, and each frame lerps from the current
            // values, easing in over about ten seconds.
            float t = instant? 1: 0;
            while (t <= 1)
            {
                t += Time.deltaTime * 0.1f;
                camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, orthoSize, t);
                camera.transform.localPosition = Vector3.Lerp(camera.transform.localPosition, focus, t);
                yield return null;
            }
        }





        #endregion

        #region PrivateMethods

        #endregion
    }
}
