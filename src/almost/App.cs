/*
 * Runs one app window inside HighOS: it shows its name and icon, keeps its anchored position
 * across deactivation through ASS under "POS", and raises itself when pressed. Show grows an
 * inactive window from zero scale and raises OnShowApp on its GameObject for AppLogic listeners;
 * Hide shrinks it and raises OnHideApp.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace almost
{
    public class App : MonoBehaviour, IPointerDownHandler
    {
        public string appName;
        public Sprite appIcon;
        public int unockLevel;

        public Text appNameText;
        public Image appIconImage;

        public HighOS highOS { get; set; }
        object appParameters;

        private void OnEnable()
        {
            ((RectTransform)transform).anchoredPosition = ASS.Load<Vector2>(appName, "POS", ((RectTransform)transform).anchoredPosition);
        }

        private void OnDisable()
        {
            ASS.Save<Vector2>(appName, "POS", ((RectTransform)transform).anchoredPosition);
        }

        public virtual void Awake()
        {
            InitAppData();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            BringToFront();
        }

        private void BringToFront()
        {
            ((RectTransform)transform).SetAsLastSibling();
        }

        private void InitAppData()
        {
            appNameText.text = appName;
            appIconImage.sprite = appIcon;
        }

        public virtual void Show(HighOS highOS, object parameters)
        {
            // The parameters are only cleared once an inactive window is opened, so parameters
            // sent to an already open window are delivered with the next OnShowApp.
            appParameters = parameters;
            Show(highOS);
        }

        public virtual void Show(HighOS highOS)
        {
            // An open window is only recentred and raised, with no animation or event.
            if (gameObject.activeInHierarchy)
            {
                ((RectTransform)transform).anchoredPosition = Vector2.zero;
                BringToFront();
                return;
            }

            BringToFront();
            this.highOS = highOS;
            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            transform.DOScale(1, 0.3f);
            EventHandler.ExecuteEvent<App, object>(gameObject, "OnShowApp", this, appParameters);
            appParameters = null;
        }

        public virtual void Hide()
        {
            transform.DOScale(0, 0.15f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
            // This is raised at once, before the 0.15 second shrink ends and the object is
            // deactivated.
            EventHandler.ExecuteEvent(gameObject, "OnHideApp");
        }
    }
}
