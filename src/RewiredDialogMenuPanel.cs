/*
 * Sets up each response button: shows it, copies the response's enabled state and text, and binds
 * its action trigger to a numbered input action.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PixelCrushers.DialogueSystem;
using Rewired;

public class RewiredDialogMenuPanel : StandardUIMenuPanel
{
    protected override void SetResponseButton(StandardUIResponseButton button, Response response, Transform target, int buttonNumber)
    {
        if (button != null)
        {
            button.gameObject.SetActive(true);
            button.isVisible = true;
            button.isClickable = response.enabled;
            button.target = target;
            if (response != null)
            {
                button.SetFormattedText(response.formattedText);
            }
            button.response = response;
            PixelCrushers.UIButtonActionTrigger actionTrigger = button.GetComponent<PixelCrushers.UIButtonActionTrigger>();
            if (actionTrigger != null)
            {
                // Button numbers start at zero, so button 0 maps to "Action1" and button 2 to
                // "Action3".
                actionTrigger.SetAction("Action" + (buttonNumber + 1));
            }
        }
    }
}
