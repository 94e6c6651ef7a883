/*
 * Reacts to a rigidbody tagged forbiddenTag entering the trigger, in one of two modes. In the
 * default mode, entering sets the global "cityTarget" and shows a hint, leaving clears it. With
 * instantDeath set, entering starts a per-second countdown shown as a notification, and leaving
 * cancels it. If the countdown reaches zero, a sound plays and "KillPlayer" is raised with the
 * entered object. isRunning is shared by both modes as their guard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using BehaviorDesigner.Runtime;
using DarkTonic.MasterAudio;

public class ForbiddenZone : MonoBehaviour
{
    public string message;
    public string hint;
    public int totalTime;
    public string forbiddenTag;

    /// <summary>
    /// Counts whole seconds left in the countdown; totalTime is also in seconds.
    /// </summary>
    protected int timeRemaining;
    bool isRunning;
    GameObject target;
    almost.NotificationData notification;
    public string dieSoundFX;
    public bool instantDeath;

    private void Start()
    {
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(forbiddenTag))
        {
            target = other.attachedRigidbody.gameObject;
            if(!instantDeath)
            {
                GlobalVariables.Instance.SetVariableValue("cityTarget", other.attachedRigidbody.gameObject);
                StartCoroutine(Countdown());
            }
            else StartCountdown();
        }
    }

    IEnumerator Countdown()
    {
        // Repeated entries within the 2-second window show no extra hint.
        if(!isRunning)
        {
            isRunning = true;
            EventHandler.ExecuteEvent("ShowHint", new almost.HintData{message = hint.ToUpper(), timeShown = 2});
            yield return new WaitForSeconds(2);
            isRunning = false;
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(forbiddenTag))
        {
            if(instantDeath) StopCountdown();
            else GlobalVariables.Instance.SetVariableValue("cityTarget", null);
        }
    }

    void StartCountdown()
    {
        if(isRunning) return;
        
        isRunning = true;
        EventHandler.ExecuteEvent("OnStartCountdown");

        // The coroutine is started by name so that StopCountdown can stop it with the same string;
        // Unity only stops string-started coroutines by name.
        StartCoroutine("CountdownRoutine");
    }

    IEnumerator CountdownRoutine()
    {
        EventHandler.ExecuteEvent("ShowHint", new almost.HintData{message = hint.ToUpper(), timeShown = 1});
        notification = new almost.NotificationData{color = Color.red, id = "DIE", timeTotal = totalTime, timeRemaining = totalTime, message = message};
        timeRemaining = totalTime;
        // For example, with totalTime 3 the notification is sent showing 3, 2 and 1, and OnTimeout
        // runs about 3 seconds after entry.
        while(timeRemaining > 0 && isRunning)
        {
            EventHandler.ExecuteEvent("UpdateNotification", notification);
            timeRemaining--;
            notification.timeRemaining = timeRemaining;
            yield return new WaitForSeconds(1);
        }

        // After leaving, isRunning is false, so reaching this point does nothing and OnTimeout
        // returns at once.
        OnTimeout();
    }

    void StopCountdown()
    {
        if(!isRunning) return;
        isRunning = false;
        StopCoroutine("CountdownRoutine");
        EventHandler.ExecuteEvent("HideNotification", notification);
    }

    void OnTimeout()
    {
        if(!isRunning) return;

        // Clears isRunning and hides the notification before the kill is raised.
        StopCountdown();

        MasterAudio.PlaySound3DAtTransformAndForget(dieSoundFX, this.gameObject.transform);

        EventHandler.ExecuteEvent(this.gameObject, "KillPlayer", target);
    }
}
