/*
 * Pooled world-space label that shows a stat's icon, colour and formatted change above a target,
 * then returns itself to its SpawnPool. Show fades it in over 0.5 s, holds it for 1 s, fades it
 * out over 1 s and despawns it, while it drifts 0.1 units upward over 3 s. A call scheduled for 5
 * s gives a second route to Despawn. Update keeps the label turned toward the given camera.
 */
using DG.Tweening;
using Opsive.Shared.Game;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class FloatingStatItem : MonoBehaviour
    {

        public Image icon;
        public Image circle;
        public Text statValue;
        public CanvasGroup cg;
        Camera lookAtCam;
        PathologicalGames.SpawnPool pool;
        ScheduledEventBase d_event;
        public void Show(Stat stat, int value, GameObject target, Vector3 offset, Camera cam, PathologicalGames.SpawnPool pool)
        {
            this.pool = pool;
            // Each property is written only when its value differs from the current one.
            if (icon.sprite != stat.icon)
            {
                icon.sprite = stat.icon;
            }

            if (icon.color != stat.color)
            {
                icon.color = stat.color;
            }

            if (circle.color != stat.color)
            {
                circle.color = stat.color;
            }
            if (statValue.color != stat.color)
            {
                statValue.color = stat.color;
            }
            if (!string.Equals(statValue.text, stat.GetValueString(value)))
            {
                statValue.text = stat.GetValueString(value);
            }

            lookAtCam = cam;

            transform.position = target.transform.position + offset;

            d_event = SchedulerBase.Schedule(5, Despawn);

            cg.alpha = 0.0f;
            cg.DOFade(1.0f, 0.5f).OnComplete(() => {
                cg.DOFade(0.0f, 1.0f).SetDelay(1.0f).OnComplete(() => {
                    Despawn();
                });
            });
            transform.DOMoveY(transform.position.y + 0.1f, 3);
        }

        void Despawn()
        {
            // Clearing the handle lets a later Despawn call skip the cancel.
            if(d_event != null)
            {
                SchedulerBase.Cancel(d_event);
                d_event = null;
            }
            pool.Despawn(transform);
        }

        void Update()
        {
            if (transform != null && lookAtCam != null)
            {
                transform.LookAt(lookAtCam.transform);
            }
        }

        /// <summary>
        /// Records the pool when the item is spawned; Show then overwrites it with the pool it is
        /// given.
        /// </summary>
        void OnSpawned(PathologicalGames.SpawnPool pool)
        {
            this.pool = pool;
        }
    }
}
