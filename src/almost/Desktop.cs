/*
 * Builds the desktop: on Awake it spawns one icon per app and collapses itself to zero height.
 * Show opens it with a scale tween and then reveals every icon. Hide closes the open apps,
 * collapses the desktop, deactivates it and then runs the caller's callback.
 */
using DG.Tweening;
using Opsive.Shared.Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class Desktop : MonoBehaviour
    {
        public App[] apps;

        public GameObject iconPrefab;
        public Transform iconParent;
        public Image background;


        void Awake()
        {
            SetupIcons();
        }

        void SetupIcons()
        {
            List<AppIcon> appIcons = new List<AppIcon>();
            foreach (App app in apps)
            {
                AppIcon iconUI = Instantiate(iconPrefab, iconParent).GetComponent<AppIcon>();
                iconUI.Setup(app);
                appIcons.Add(iconUI);
            }

            // A zero-duration tween applies at once, so the desktop starts flat and Show can grow
            // it.
            transform.DOScaleY(0, 0);
        }

        public void SetBGR(Sprite image)
        {
            if(image != null)
            {
                background.sprite = image;
            }            
        }

        public void Show(HighOS highOS)
        {
            gameObject.SetActive(true);
            // Boot speeds below 3 open the desktop instantly. For example, bootSpeed 2 gives a 0 s
            // tween and bootSpeed 5 gives 0.3 s.
            transform.DOScaleY(1, highOS.m_PC.bootSpeed < 3 ? 0 : 0.3F);
            SchedulerBase.Schedule(0.01F, () => { });
            SchedulerBase.Schedule(0.012F, () =>
            {
                // Icons are found in the hierarchy when the delay ends, so every AppIcon child is
                // shown, including any not created by SetupIcons.
                AppIcon[] icons = iconParent.GetComponentsInChildren<AppIcon>();

                for (int i = 0; i < icons.Length; i++)
                {
                    icons[i].Show(highOS);
                }
            });
        }

        public void Hide(System.Action callback)
        {
            HideApps();
            // Collapsing takes 0.2 s; deactivation and the callback both wait for it to complete.
            transform.DOScaleY(0, 0.2f).OnComplete(() =>
            {
                gameObject.SetActive(false);
                // Callers must pass a non-null callback, because it is invoked unconditionally.
                callback.Invoke();
            });
        }

        void HideApps()
        {
            for(int i = 0; i<apps.Length; i++)
            {
                // Only apps that are currently active in the hierarchy are told to hide.
                if (apps[i].gameObject.activeInHierarchy)
                    apps[i].Hide();
            }
        }
    }
}
