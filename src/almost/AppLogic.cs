/*
 * Base for behaviour that sits beside an App on the same GameObject and follows its OnShowApp and
 * OnHideApp events. It gives subclasses RegisterListeners and UnRegisterListeners hooks, which run
 * once per show and once per hide.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class AppLogic : MonoBehaviour
    {
        protected App m_App;
        public App app => m_App;
        public HighOS os => app.highOS;


        protected bool IsShown { get; set; }
        protected bool WasShown { get; set; }

        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent<App, object>(gameObject, "OnShowApp", OnShow);
            EventHandler.RegisterEvent(gameObject, "OnHideApp", OnHide);

            // WasShown is only set when the object was disabled while still shown, for example
            // when a parent is deactivated. App.Hide raises OnHideApp before deactivating, so a
            // normal hide leaves it false. The show is then replayed with null parameters.
            if (WasShown)
                OnShow(app, null);

            WasShown = false;
        }


        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent<App, object>(gameObject, "OnShowApp", OnShow);
            EventHandler.UnregisterEvent(gameObject, "OnHideApp", OnHide);

            if (IsShown)
            {
                WasShown = true;
                UnRegisterListeners();
            }

            IsShown = false;
        }

        public virtual void OnShow(App app, object parameters)
        {
            if (IsShown)
                return;

            m_App = app;

            IsShown = true;
            RegisterListeners();
        }

        public virtual void OnHide()
        {
            if (!IsShown)
                return;

            IsShown = false;
            UnRegisterListeners();
        }

        protected virtual void RegisterListeners()
        {

        }

        protected virtual void UnRegisterListeners()
        {

        }
    }
}
