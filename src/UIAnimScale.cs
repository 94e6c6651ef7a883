/*
 * Shows or hides the object by tweening its scale to one or zero over animTime, then runs the
 * caller's callback. Showing activates the object first; hiding leaves it active at scale zero. A
 * new call kills the running tween and replaces the callback, so only the latest callback fires.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Opsive.Shared.Game;
using Opsive.Shared.Utility;
using Opsive.Shared.Input;
using Opsive.Shared.Events;
using Opsive.Shared.Inventory;
using Rewired;
using com.ootii.Messages;
using UnityEngine.SceneManagement;

using DG.Tweening;

public class UIAnimScale : MonoBehaviour, IAnimatorUI
{
    public float animTime;
    System.Action callback;
    public void HideAnim(System.Action onFinished)
    {
        callback = onFinished;
        StartAnim(false);
    }

    public void ShowAnim(System.Action onFinished)
    {
        gameObject.SetActive(true);
        callback = onFinished;
        StartAnim(true);
    }

    public void StartAnim(bool isActive)
    {
        Vector3 v = isActive ? Vector3.one : Vector3.zero;
        transform.DOKill();
        // The callback is called without a null check, so both HideAnim and ShowAnim need a
        // non-null action.
        transform.DOScale(v, animTime).OnComplete(()=>{
            callback();
        });
    }
}
