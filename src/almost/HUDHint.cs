using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Opsive.Shared.Events;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace almost
{
    /// <summary>
    /// A hint request; instant hints skip the queue.
    /// </summary>
    [System.Serializable]
    public class HintData
    {
        public string message;
        public float timeShown=3;
        public bool instant = true;
    }

    public class HUDHint : MonoBehaviour
    {
        //store all the data in this list
        private List<HintData> hints = new List<HintData>();
        public Text hintText;
        public bool isShowing;

        public CanvasGroup canvasGroup;
        //store reference for the currently shown tip...allows us to avoid showing duplicate messages that might look like it is glitching
        private HintData shownHint;

        protected void OnEnable()
        {
            EventHandler.RegisterEvent<HintData>("ShowHint", ShowHint);
            EventHandler.RegisterEvent<string>("ShowError", ShowError);
        }


        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<HintData>("ShowHint", ShowHint);
            EventHandler.UnregisterEvent<string>("ShowError", ShowError);
            shownHint = null;
        }

        private void ShowError(string message)
        {
            ShowHint(new HintData() { message = message, instant=true,timeShown = 2 });
        }

        private void ShowHint(HintData hintData)
        {
            // Instant hints, or any hint when nothing is showing, show at once and replace
            // whatever is showing.
            if (hintData.instant || shownHint == null)
            {
                Show(hintData);
                return;
            }

            // Matching is by reference, so the same HintData object is queued only once.
            if (!hints.Contains(hintData))
            {
                hints.Add(hintData);
            }
        }

        private void Show(HintData hint)
        {
            if (hints.Contains(hint))
            {
                hints.Remove(hint);
            }

            // The same message already on screen is not restarted, so the text does not flicker.
            if (shownHint != null && shownHint.message == hint.message)
            {
                return;
            }

            // Stopping the old routine drops its timer, so the new hint gets its full display
            // time.
            StopAllCoroutines();
            StartCoroutine(ShowRoutine(hint));
        }

        private IEnumerator ShowRoutine(HintData hint)
        {
            shownHint = hint;
            canvasGroup.DOKill();

            if(Main.Simple)DialogueManager.ShowAlert(hint.message.ToUpper(), hint.timeShown);

            //display the message
            hintText.text = hint.message.ToUpper();
            
            // About 1 s of padding around timeShown; for example 3 s gives roughly 4 s before the
            // next hint.
            yield return new WaitForSeconds(0.5f);

            //hold for this amount of time
            yield return new WaitForSeconds(hint.timeShown);

            yield return new WaitForSeconds(0.5f);    
     
            //clean out the old tip
            shownHint = null;
  
            // The queue is emptied one entry per finished display, oldest first.
            if (hints.Count > 0)
            {
                Show(hints[0]);
            }
        }
    }
}
