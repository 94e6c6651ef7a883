/*
 * Bark display that uppercases the line, adds the speaker name either in its own text field or as
 * a prefix, sets the portrait, wraps the text in quotes, and schedules hiding according to the
 * duration and wait settings.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class WeedBarkUI : StandardBarkUI
{
    public override void Bark(Subtitle subtitle)
    {
        if(ShouldShowText(subtitle))
        {
            SetUIElementsActive(false);
            // Text is uppercased before any name prefix is added, so the name keeps its case. For
            // example, "hi" from Bob with no nameText shows "Bob: HI" in quotes.
            string text = subtitle.formattedText.text.ToUpper();

            if(includeName)
            {
                if(nameText != null) nameText.text = subtitle.speakerInfo.Name;
                else text = string.Format("{0}: {1}", subtitle.speakerInfo.Name, text);
            }
            else if(nameText != null && nameText.gameObject != null) nameText.gameObject.SetActive(false);

            if(showPortraitImage && subtitle.speakerInfo.portrait != null)
            {
                Tools.SetGameObjectActive(portraitImage, true);
                portraitImage.sprite = subtitle.speakerInfo.portrait;
            }
            else
            {
                Tools.SetGameObjectActive(portraitImage, false);
            }
            
            if(barkText != null) barkText.text = "\"" + text + "\"";
            // The elements are hidden while their content changes and shown again only after it is
            // filled in.
            SetUIElementsActive(true);
            if(CanTriggerAnimations() && !string.IsNullOrEmpty(animationTransitions.showTrigger))
            {
                animator.SetTrigger(animationTransitions.showTrigger);
            }

            // Cancelling a pending Hide means a new bark restarts the display time.
            CancelInvoke("Hide");
            // A duration of 0 falls back to a length-based time from the text, and this text
            // includes any name prefix.
            float barkTime = Mathf.Approximately(0, duration) ? DialogueManager.GetBarkDuration(text) : duration;
            if(!waitUntilSequenceEnds && !waitForContinueButton)
            {
                Invoke("Hide", barkTime);
            }

            if(waitUntilSequenceEnds) numSequencesActive++;
            // Waiting for the continue button sets doneTime to infinity, so the time never expires
            // on its own.
            doneTime = waitForContinueButton ? float.PositiveInfinity : DialogueTime.time + barkTime;
        }
    }
}
