/*
 * A pooled world-space speech bubble that follows a TwitchBarkListener at a fixed offset.
 * ShowMessage and ShowUsername bind the target, kill any running tweens, set the text and pop the
 * panel in. Only ShowMessage schedules Hide after timeout seconds, while ShowUsername cancels any
 * pending Hide so the bubble stays up. Hide shrinks the panel and then returns the object to the
 * SpawnPool received in OnSpawned, and OnDespawned resets the scale and clears the listener's
 * barkUI link.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

namespace almost
{
    public class TwitchBarkUI : MonoBehaviour
    {
        public Canvas canvas;
        public Transform panel;
        public UnityEngine.UI.Text barkText;
        public float timeout = 4f;

        public Vector3 offset;
        Vector3 upAxis=Vector3.up;
        Vector3 scale = new Vector3(.005f,.005f,.005f);
        Camera mainCamera;

        TwitchBarkListener target;
        SpawnPool pool;

        bool initialized = false;

        public void Awake()
        {
            
        }

        protected void Update()
        {
            // Following starts only after Initailize has found Camera.main, so before any Show
            // call the bubble stays where it is.
            if (target == null || mainCamera==null) return;
            transform.position = target.transform.position+offset;
        }

        private void Initailize()
        {
            // Runs once per instance, on the first Show call; the flag is not cleared on despawn,
            // so that first camera is reused.
            if (initialized) return;
            initialized = true;
            mainCamera = Camera.main;
            canvas.worldCamera = mainCamera;
        }

        public void ShowMessage(TwitchBarkListener target,string message)
        {
            Initailize();
            this.target = target;
            // Stops any running tween on this transform and the panel before the new bubble pops in.
            transform.DOKill();
            panel.DOKill();
            // For example, "hello" is displayed as "HELLO" wrapped in quotes.
            barkText.text = "\""+message.ToUpper()+"\"";
            // Clears any earlier pending Hide so that each new message gets a full timeout.
            CancelInvoke();
            Invoke("Hide", timeout);
            panel.DOScale(1, .5f).SetEase(Ease.OutBack);
        }

        public void ShowUsername(TwitchBarkListener target, string message)
        {
            Initailize();
            this.target = target;
            transform.DOKill();
            panel.DOKill();
            barkText.text = "@"+message.ToUpper();
            CancelInvoke();
            panel.DOScale(1, .5f).SetEase(Ease.OutBack);
        }

        public void Hide()
        {
            panel.DOScale(0, .5f).SetEase(Ease.InBack).OnComplete(() => {
                Despawn();
                });
            
        }

        public void Despawn()
        {
            // Needs pool, which is set only in OnSpawned.
            pool.Despawn(transform);
        }

        void OnSpawned(SpawnPool pool)
        {
            this.pool = pool;
        }

        void OnDespawned()
        {
            // Leaves the panel at zero scale so the next Show grows it from nothing.
            panel.transform.localScale = Vector3.zero;
            if (target != null)
            {
                target.barkUI = null;
            }
        }
    }

}
