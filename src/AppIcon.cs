/*
 * Home-screen icon for one App. Setup copies the app's sprite and name into the UI, and Show
 * stores the HighOS that later opens it. A pointer release that did not end a drag either shows
 * the app or calls ShowCrash, depending on the player's level.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using almost;

public class AppIcon : MonoBehaviour, IBeginDragHandler, IPointerUpHandler
{
    public App app;
    public Image icon;
    public Text appName;
    private bool isDragged;
    public HighOS highOS { get; set; }

    void OnDisable()
    {
    }



    public void Setup(App app)
    {
        this.app = app;
        icon.sprite = app.appIcon;
        appName.text = app.appName;
    }

    string pos = "S";

    public void Show(HighOS highOS)
    {
        // Both branches of OnPointerUp pass this value on, so Show has to run before the icon can
        // be tapped.
        this.highOS = highOS;
    }

    public void LaunchApp()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragged = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // A release that ends a drag only clears the flag, so dragging across the icon never opens
        // the app.
        if (isDragged)
        {
            isDragged = false;
        }
        else
        {
            // An equal level counts as unlocked: with Level 3, an app needing 3 opens and one
            // needing 4 goes to ShowCrash.
            if (app.unockLevel <= Singleton<Main>.Instance.Level)
            {
                app.Show(highOS);
            }
            else
            {
                highOS.ShowCrash(app);
            }
        }
    }
}
