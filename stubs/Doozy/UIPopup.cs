// Stand-in for Doozy's UIPopup, its content references and UIPopupManager: popups got by name, their labels/images/buttons data, shown at once or one after another through the queue.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Doozy.Engine.UI
{
    [Serializable]
    public class UIPopupContentReferences
    {
        public List<GameObject> Labels = new List<GameObject>();
        public List<GameObject> Images = new List<GameObject>();
        public List<UIButton> Buttons = new List<UIButton>();
        public string[] LabelsTexts = new string[0];
        public Sprite[] ImagesSprites = new Sprite[0];
        public string[] ButtonsLabels = new string[0];
        public UnityAction[] ButtonsCallbacks = new UnityAction[0];

        public void SetLabelsTexts(params string[] texts)
        {
            LabelsTexts = texts;
            for (int i = 0; i < texts.Length && i < Labels.Count; i++) SetText(Labels[i], texts[i]);
        }

        public void SetImagesSprites(params Sprite[] sprites)
        {
            ImagesSprites = sprites;
            for (int i = 0; i < sprites.Length && i < Images.Count; i++)
            {
                var image = Images[i] != null ? Images[i].GetComponent<Image>() : null;
                if (image != null) image.sprite = sprites[i];
            }
        }

        public void SetButtonsLabels(params string[] labels)
        {
            ButtonsLabels = labels;
            for (int i = 0; i < labels.Length && i < Buttons.Count; i++) if (Buttons[i] != null) SetText(Buttons[i].gameObject, labels[i]);
        }

        public void SetButtonsCallbacks(params UnityAction[] callbacks)
        {
            ButtonsCallbacks = callbacks;
            for (int i = 0; i < callbacks.Length && i < Buttons.Count; i++)
                if (Buttons[i] != null) { Buttons[i].OnClick.RemoveAllListeners(); Buttons[i].OnClick.AddListener(callbacks[i]); }
        }

        static void SetText(GameObject go, string text)
        {
            if (go == null) return;
            var tmp = go.GetComponentInChildren<TMP_Text>(true);
            if (tmp != null) { tmp.text = text; return; }
            var label = go.GetComponentInChildren<Text>(true);
            if (label != null) label.text = text;
        }
    }

    public class UIPopup : MonoBehaviour
    {
        public string PopupName = "";
        public UIPopupContentReferences Data = new UIPopupContentReferences();
        public UIViewBehavior ShowBehavior = new UIViewBehavior();
        public UIViewBehavior HideBehavior = new UIViewBehavior();
        public bool HideOnButtonClick = true;
        public bool IsVisible { get; private set; }
        public bool IsHidden => !IsVisible;
        public bool AddedToQueue { get; internal set; }

        // A popup made from the prefab registered under the name, or an empty popup of that name when none is.
        public static UIPopup GetPopup(string popupName)
        {
            UIPopup popup;
            if (UIPopupManager.Prefabs.TryGetValue(popupName ?? "", out var prefab) && prefab != null)
                popup = Instantiate(prefab);
            else
            {
                var go = new GameObject(popupName);
                go.SetActive(false);
                popup = go.AddComponent<UIPopup>();
            }
            popup.PopupName = popupName;
            popup.gameObject.SetActive(false);
            return popup;
        }

        /// <summary>
        /// Doozy plays the show animation first, but this stub ignores instantAction and plays
        /// nothing: the popup is activated and ShowBehavior raises OnStarted and OnFinished back to
        /// back.
        /// </summary>
        public void Show(bool instantAction = false)
        {
            gameObject.SetActive(true);
            IsVisible = true;
            ShowBehavior.Run();
        }

        /// <summary>
        /// No hide animation plays, so OnFinished fires and the popup is deactivated within this
        /// call, before the queue moves on to its next popup.
        /// </summary>
        public void Hide(bool instantAction = false)
        {
            if (!IsVisible) return;
            IsVisible = false;
            HideBehavior.Run();
            gameObject.SetActive(false);
            UIPopupManager.OnPopupHidden(this);
        }
    }

    public static class UIPopupManager
    {
        public static readonly Dictionary<string, UIPopup> Prefabs = new Dictionary<string, UIPopup>();
        public static readonly List<UIPopup> PopupQueue = new List<UIPopup>();
        public static UIPopup CurrentVisibleQueuePopup { get; private set; }

        public static UIPopup ShowPopup(string popupName, bool addToPopupQueue, bool instantAction)
        {
            var popup = UIPopup.GetPopup(popupName);
            ShowPopup(popup, addToPopupQueue, instantAction);
            return popup;
        }

        public static void ShowPopup(UIPopup popup, bool addToPopupQueue = false, bool instantAction = false)
        {
            if (popup == null) return;
            if (addToPopupQueue) AddToQueue(popup, instantAction);
            else popup.Show(instantAction);
        }

        public static void AddToQueue(UIPopup popup, bool instantAction = false)
        {
            if (popup == null || PopupQueue.Contains(popup)) return;
            popup.AddedToQueue = true;
            PopupQueue.Add(popup);
            ShowNextInQueue(instantAction);
        }

        public static void ClearQueue() { PopupQueue.Clear(); CurrentVisibleQueuePopup = null; }

        static void ShowNextInQueue(bool instantAction = false)
        {
            if (CurrentVisibleQueuePopup != null || PopupQueue.Count == 0) return;
            CurrentVisibleQueuePopup = PopupQueue[0];
            PopupQueue.RemoveAt(0);
            CurrentVisibleQueuePopup.Show(instantAction);
        }

        internal static void OnPopupHidden(UIPopup popup)
        {
            if (popup != CurrentVisibleQueuePopup) return;
            CurrentVisibleQueuePopup = null;
            ShowNextInQueue();
        }
    }
}
