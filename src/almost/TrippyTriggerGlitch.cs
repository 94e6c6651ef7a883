/*
 * Glitch-style trigger that, while shown, keeps jumping to random spots inside areaCollider and
 * plays its tween. Hiding it stops the routine, kills the tween and deactivates the object.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace almost
{
    public class TrippyTriggerGlitch : TrippyTrigger
    {
        public BoxCollider     areaCollider;
        public DOTweenAnimation tween;

        public override void OnShow()
        {
            base.OnShow();
            // Stopping the routine by name first keeps only one ShowRoutine running across
            // repeated shows.
            StopCoroutine("ShowRoutine");
            StartCoroutine("ShowRoutine");
            
            if (tween) tween.DOPlay();

        }

        public override void OnHide()
        {
            base.OnHide();

            StopAllCoroutines();
            
            if (tween) tween.DOKill();
            
            gameObject.SetActive(false);
        }


        private IEnumerator ShowRoutine()
        {
            while (IsShown)
            {
                //Move cursor to random area
                transform.position = GetRandomPointInsideCollider(areaCollider);

                //Display Time

                if (!isHint)
                {
                    // Non-hint triggers wait 20 to 30 seconds plus the 1 to 2 seconds below at
                    // each spot; hints wait only the shorter delay.
                    yield return new WaitForSeconds(Random.Range(20f, 30f));
                }
                yield return new WaitForSeconds(Random.Range(1f, 2f));

                //Wait one frame until cursor pos is updated
                yield return new WaitForEndOfFrame();
            }

            gameObject.SetActive(false);
        }
    }
}
