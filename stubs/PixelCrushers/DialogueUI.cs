// Stand-in for the Dialogue System's Standard UI classes, subtitles and responses: they keep what they are shown (the last subtitle, the responses, whether open) and draw nothing.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PixelCrushers.DialogueSystem
{
    public class FormattedText
    {
        public string text;
        public FormattedText(string text = "") { this.text = text; }
    }

    public class Subtitle
    {
        public CharacterInfo speakerInfo, listenerInfo;
        public FormattedText formattedText;
        public string sequence;

        public Subtitle(CharacterInfo speakerInfo, CharacterInfo listenerInfo, FormattedText formattedText, string sequence)
        {
            this.speakerInfo = speakerInfo;
            this.listenerInfo = listenerInfo;
            this.formattedText = formattedText;
            this.sequence = sequence;
        }
    }

    public class Response
    {
        public FormattedText formattedText;
        public bool enabled;
        public Response(FormattedText formattedText, bool enabled = true) { this.formattedText = formattedText; this.enabled = enabled; }
    }

    public class StandardDialogueUI : MonoBehaviour
    {
        public bool isOpen { get; private set; }
        public Subtitle lastSubtitle { get; private set; }
        public Response[] lastResponses { get; private set; }
        public float lastResponsesTimeout { get; private set; }

        public virtual void OnEnable() { }
        public virtual void OnDisable() { }
        public virtual void Update() { }
        public virtual void Open() => isOpen = true;
        public virtual void Close() { isOpen = false; lastResponses = null; }
        public virtual void ShowSubtitle(Subtitle subtitle) => lastSubtitle = subtitle;

        public virtual void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
        {
            lastResponses = responses;
            lastResponsesTimeout = timeout;
        }
    }

    public class UITextField
    {
        public string text { get; set; }
        public GameObject gameObject { get; set; }
    }

    [Serializable]
    public class UIAnimationTransitions
    {
        public string showTrigger = "Show", hideTrigger = "Hide";
    }

    public class StandardBarkUI : MonoBehaviour
    {
        public UITextField nameText = new UITextField(), barkText = new UITextField();
        public Image portraitImage;
        public bool includeName, showPortraitImage;
        public float duration = 4f;
        public bool waitUntilSequenceEnds, waitForContinueButton;
        public UIAnimationTransitions animationTransitions = new UIAnimationTransitions();
        protected int numSequencesActive;
        protected float doneTime;
        protected Animator animator;

        public virtual void Awake() => animator = GetComponentInChildren<Animator>();

        public virtual bool isPlaying => DialogueTime.time < doneTime;

        /// <summary>
        /// Only the text, name and done time are set: the portrait, includeName and the show and
        /// hide animation triggers go unused, whereas the Dialogue System's bark UI shows the
        /// portrait and plays those triggers.
        /// </summary>
        public virtual void Bark(Subtitle subtitle)
        {
            if (!ShouldShowText(subtitle)) return;
            barkText.text = subtitle.formattedText.text;
            if (nameText != null) nameText.text = subtitle.speakerInfo?.Name;
            SetUIElementsActive(true);
            float barkTime = Mathf.Approximately(0, duration) ? DialogueManager.GetBarkDuration(barkText.text) : duration;
            doneTime = waitForContinueButton ? float.PositiveInfinity : DialogueTime.time + barkTime;
        }

        public virtual void Hide()
        {
            SetUIElementsActive(false);
            doneTime = 0;
        }

        protected virtual bool ShouldShowText(Subtitle subtitle) => subtitle != null && subtitle.formattedText != null && !string.IsNullOrEmpty(subtitle.formattedText.text);
        protected virtual void SetUIElementsActive(bool value) { if (nameText?.gameObject != null) nameText.gameObject.SetActive(value); if (barkText?.gameObject != null) barkText.gameObject.SetActive(value); }
        protected virtual bool CanTriggerAnimations() => animator != null && animationTransitions != null;
    }

    public class StandardUIResponseButton : MonoBehaviour
    {
        public bool isVisible, isClickable;
        public Transform target;
        public Response response;
        public string text { get; set; }

        public virtual void SetFormattedText(FormattedText formattedText) => text = formattedText?.text;
    }

    public class StandardUIMenuPanel : MonoBehaviour
    {
        public StandardUIResponseButton[] buttons = new StandardUIResponseButton[0];

        /// <summary>
        /// Responses past the number of buttons are dropped here; the Dialogue System's menu panel
        /// can add buttons from its button template.
        /// </summary>
        public virtual void ShowResponses(Subtitle subtitle, Response[] responses, Transform target)
        {
            for (int i = 0; i < buttons.Length; i++)
                if (i < responses.Length) SetResponseButton(buttons[i], responses[i], target, i);
                else if (buttons[i] != null) buttons[i].gameObject.SetActive(false);
        }

        protected virtual void SetResponseButton(StandardUIResponseButton button, Response response, Transform target, int buttonNumber)
        {
            if (button == null) return;
            button.gameObject.SetActive(true);
            button.isVisible = true;
            button.isClickable = response.enabled;
            button.target = target;
            button.SetFormattedText(response.formattedText);
            button.response = response;
        }
    }

    public class DialogueSystemTrigger : MonoBehaviour
    {
        public string conversation;
        public Transform conversationActor, conversationConversant;
        public bool exclusive;

        /// <summary>
        /// Each OnUse starts the conversation with no trigger-event or condition check; the
        /// Dialogue System's trigger acts on OnUse only when its trigger is set to that event and
        /// its condition passes.
        /// </summary>
        public virtual void OnUse() => OnUse(null);
        public virtual void OnUse(Transform actor) => TryStart(actor);

        public virtual void TryStart(Transform actor)
        {
            if (exclusive && DialogueManager.isConversationActive) return;
            Fire(actor);
        }

        public virtual void Fire(Transform actor)
        {
            if (string.IsNullOrEmpty(conversation)) return;
            DialogueManager.StartConversation(conversation, conversationActor != null ? conversationActor : actor, conversationConversant != null ? conversationConversant : transform);
        }
    }

    public abstract class SequencerCommand : MonoBehaviour
    {
        public string[] parameters = new string[0];
        public string GetParameter(int i, string defaultValue = null) => i < parameters.Length ? parameters[i] : defaultValue;
        protected void Stop() => Destroy(this);
    }
}

namespace PixelCrushers
{
    /// <summary>
    /// Only the button name is held and no input is read; the Dialogue System's version clicks its
    /// button when that key or input button is pressed.
    /// </summary>
    public class UIButtonKeyTrigger : MonoBehaviour
    {
        public string buttonName = string.Empty;
    }

    public class UIButtonActionTrigger : MonoBehaviour
    {
        public string action;
        public void SetAction(string action) => this.action = action;
    }
}
