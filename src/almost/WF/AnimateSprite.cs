/*
 * Plays frame-by-frame sprite animations on one SpriteRenderer, started either directly through
 * PlayAnimation or by a "playSpriteAnim" message whose sender is this GameObject. Each play stops
 * the component's coroutines and starts a single PlayRoutine. PlayRoutine swaps sprites at the
 * asset's frame rate, calls an optional callback when a one-shot pass ends, waits a pause and then
 * repeats. AnimationAsset holds the frames and the playback settings.
 */
using System.Collections;
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF
{
    public class AnimateSprite : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;

        private void OnEnable()
        {
            MessageDispatcher.AddListener("playSpriteAnim", OnPlaySpriteAnim);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("playSpriteAnim", OnPlaySpriteAnim);
        }

        private void OnPlaySpriteAnim(IMessage rMessage)
        {
            // Messages from other senders are ignored. A matching message plays the attached asset
            // with a random pause of 0 to 5 seconds between passes.
            if (rMessage.Sender as GameObject == gameObject)
            {
                var animationAsset = rMessage.Data as AnimationAsset;
                PlayAnimation(animationAsset, Random.Range(0, 5f));
            }
        }
        
        public void PlayAnimation(AnimationAsset animationAsset, float pause = 0)
        {
            // Stopping the coroutines first leaves only one PlayRoutine writing to the renderer.
            StopAllCoroutines();
            StartCoroutine(PlayRoutine(animationAsset, pause, null));
        }

        public void PlayAnimation(AnimationAsset animationAsset, System.Action callback)
        {
            StopAllCoroutines();
            StartCoroutine(PlayRoutine(animationAsset, 0, callback));
        }

        IEnumerator PlayRoutine(AnimationAsset a, float pause, System.Action callback)
        {
            if (a == null)
            {
                yield break;
            }

            // The outer loop replays the asset indefinitely. Only a Once pass leaves the inner
            // loop, so the callback and the pause take effect only for Once assets.
            while (true)
            {
                var frameCount = a.sprites.Length;
                var frame = 0;
                int direction = 1;
                // For Once, the loop ends when frame passes the last index. Other modes keep
                // cycling by wrapping the index: with 4 sprites, Loop shows 0,1,2,3,0,… and
                // PingPong shows 0,1,2,3,2,1,0,1,….
                while (frame < frameCount || a.wrapMode != WrapMode.Once)
                {
                    spriteRenderer.sprite = a.sprites[frame];
                    frame += direction;
                    if (frame == frameCount)
                    {
                        switch (a.wrapMode)
                        {
                            case WrapMode.Loop:
                                frame = 0;
                                break;
                            case WrapMode.PingPong:
                                // At frameCount the direction flips and the frame steps back two,
                                // so 4 becomes 2 and index 3 is not shown twice.
                                direction *= -1;
                                frame += direction * 2;
                                break;
                            default:
                                // For Once, this pushes frame to frameCount + 1, which ends the
                                // inner loop after the last frame's delay.
                                frame += direction;
                                break;
                        }
                    }
                    else if (frame == -1)
                    {
                        direction *= -1;
                        frame += direction * 2;
                    }
                    
                    yield return new WaitForSeconds(GetDelay(a));
                }

                if(callback != null)
                    callback();

                yield return new WaitForSeconds(pause);
            }

        }

        /// <summary>
        /// Gives seconds per frame; for example, 12 fps gives about 0.083 s.
        /// </summary>
        private float GetDelay(AnimationAsset a)
        {
            return 1/a.fps;
        }
    }

    [CreateAssetMenu(menuName = "WeedFactory/AnimationAsset")]
    public class AnimationAsset : ScriptableObject
    {
        public Sprite[] sprites;
        public float fps;
        public GameObject particles;
        public string soundFX;
        public WrapMode wrapMode = WrapMode.Loop;
    }
}
