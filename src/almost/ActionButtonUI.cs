/*
 * Shows one bindable action as a button and fires it from a click or from the player's input.
 * RefreshViews fills in the glyph or key name and the uppercased action message, and hides the
 * button when no action is bound. OnClick plays the action's click sound and raises "StartAction"
 * with the action. Update polls the player's button for the bound action and calls OnClick once
 * per press. For actions with a positive holdSpeed it keeps repeating while the button stays held,
 * and the interval shrinks with each repeat.
 */
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class ActionButtonUI : ItemHolder<ActionBase>
    {
        /// <summary>
        /// Label that gets the action message, uppercased.
        /// </summary>
        public Text actionName;
        /// <summary>
        /// Gets the name of the first bound input element, but only when no glyph sprite exists for
        /// the action.
        /// </summary>
        public Text actionKey;
        public Image actionKeyIcon;

        /// <summary>
        /// Real time of the last press or repeat. RefreshViews sets it to infinity, so no hold
        /// repeat can fire until a fresh press sets it.
        /// </summary>
        float pressStart;
        bool keyDown;
        /// <summary>
        /// Current repeat interval. It starts at the item's holdSpeed on each press and shrinks by
        /// 10% per repeat.
        /// </summary>
        float holdSpeed;

        /// <summary>
        /// The owning list adapter cast to ActionUIVertical. Update and RefreshViews read its
        /// enabled flag, its secondary button and its player from here.
        /// </summary>
        ActionUIVertical actionUI { get { return listAdapter as ActionUIVertical; } }

        public override void RefreshViews()
        {
            base.RefreshViews();
            // With no action bound, the button hides itself and keeps its previous texts.
            if(item==null)
            {
                gameObject.SetActive(false);
                return;
            }
            pressStart = Mathf.Infinity;
            // A glyph sprite takes priority. Only when none exists does the key text fall back to
            // the name of the first controller element mapped to the action.
            var sprite = GlyphManager.Instance.GetGlyphForAction(item.action);
            if (sprite != null)
            {
                actionKeyIcon.sprite = sprite;
            }
            else
            {
                var element = actionUI.m_Player.controllers.maps.GetFirstElementMapWithAction(item.action, true);
                if (element != null)
                    actionKey.text = element.elementIdentifierName;
            }
            actionName.text = item.actionMessage.ToUpper();
        }

        public void OnClick()
        {
            if (item == null)
                return;
            if(!string.IsNullOrEmpty(item.clickSound))
                DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(item.clickSound);
            // The bound action is the event argument, so listeners decide what starting it means.
            EventHandler.ExecuteEvent("StartAction", item);
        }

        void Update()
        {
            // Input is only polled while the list is enabled, but the secondary action button
            // responds even when the list is disabled.
            if (actionUI.IsEnabled || this == actionUI.secondaryActionButton)
            {
                if (actionUI.m_Player.GetButtonDown(item.action))
                {
                    OnClick();
                    // item is checked again after OnClick, before its holdSpeed is read.
                    if (item == null)
                        return;

                    // Only actions with a positive holdSpeed start the hold timer. For the others,
                    // pressStart keeps its value and the repeat branch's holdSpeed > 0 test stays
                    // false.
                    if (item.holdSpeed > 0)
                        pressStart = Time.realtimeSinceStartup;
                    holdSpeed = item.holdSpeed;
                }
                else
                {
                    // A repeat fires while the button is still held and more than holdSpeed
                    // seconds of real time have passed since the last press or repeat.
                    if (item != null && item.holdSpeed>0 && actionUI.m_Player.GetButton(item.action) && Time.realtimeSinceStartup > pressStart+holdSpeed)
                    {
                        // The interval shortens on every repeat. For example, holdSpeed 0.5 gives
                        // gaps of 0.5, 0.45 and 0.405 seconds between calls.
                        holdSpeed *= 0.9f;
                        pressStart = Time.realtimeSinceStartup;
                        OnClick();
                    }
                }
            }
        }
    }
}
