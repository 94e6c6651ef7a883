// Stand-in for the Dialogue System's DialogueManager and its conversation objects: keeps the active conversations it is told to start, the alerts it shows and the tracker updates it is sent; there is no conversation database (an editor asset), so a conversation has a title and its participants, no lines.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueManager : MonoBehaviour
    {
        static DialogueManager m_instance;
        public static DialogueManager instance => m_instance != null ? m_instance : m_instance = FindObjectOfType<DialogueManager>() ?? new GameObject("Dialogue Manager").AddComponent<DialogueManager>();

        public float minSubtitleSeconds = 2f;
        public float subtitleCharsPerSecond = 30f;
        public readonly List<ActiveConversationRecord> ActiveConversations = new List<ActiveConversationRecord>();
        public readonly List<(string message, float duration)> Alerts = new List<(string, float)>();
        public int UpdateTrackerCount { get; private set; }
        public event Action UpdateTracker;

        public ConversationController ConversationController => ActiveConversations.Count > 0 ? ActiveConversations[ActiveConversations.Count - 1].conversationController : null;
        public ConversationModel ConversationModel => ConversationController?.conversationModel;
        public bool IsConversationActive => ActiveConversations.Count > 0;
        public string LastAlert => Alerts.Count > 0 ? Alerts[Alerts.Count - 1].message : null;

        protected virtual void Awake() { if (m_instance == null) m_instance = this; }
        protected virtual void OnDestroy() { if (m_instance == this) m_instance = null; }

        public static ConversationController conversationController => instance.ConversationController ?? ConversationController.inactive;
        public static ConversationModel conversationModel => instance.ConversationModel ?? ConversationController.inactive.conversationModel;
        public static bool isConversationActive => instance.IsConversationActive;

        public static void StartConversation(string title) => StartConversation(title, null, null);
        public static void StartConversation(string title, Transform actor) => StartConversation(title, actor, null);
        /// <summary>
        /// Each call adds a conversation even while another is active; the Dialogue System by
        /// default declines to start a second conversation while one is running.
        /// </summary>
        public static void StartConversation(string title, Transform actor, Transform conversant)
        {
            var controller = new ConversationController(new ConversationModel(title, actor, conversant));
            instance.ActiveConversations.Add(new ActiveConversationRecord { conversationTitle = title, actor = actor, conversant = conversant, conversationController = controller });
            foreach (var t in new[] { actor, conversant })
                if (t != null) t.gameObject.SendMessage("OnConversationStart", actor, SendMessageOptions.DontRequireReceiver);
        }

        public void StopConversation()
        {
            if (ActiveConversations.Count == 0) return;
            var record = ActiveConversations[ActiveConversations.Count - 1];
            ActiveConversations.RemoveAt(ActiveConversations.Count - 1);
            record.conversationController.Close();
            foreach (var t in new[] { record.actor, record.conversant })
                if (t != null) t.gameObject.SendMessage("OnConversationEnd", record.actor, SendMessageOptions.DontRequireReceiver);
        }

        public static void StopAllConversations() { while (instance.ActiveConversations.Count > 0) instance.StopConversation(); }

        public static void ShowAlert(string message) => ShowAlert(message, Mathf.Max(instance.minSubtitleSeconds, message.Length / instance.subtitleCharsPerSecond));
        public static void ShowAlert(string message, float duration) => instance.Alerts.Add((message, duration));

        public static void SendUpdateTracker()
        {
            instance.UpdateTrackerCount++;
            instance.UpdateTracker?.Invoke();
        }

        public static float GetBarkDuration(string barkText) => Mathf.Max(instance.minSubtitleSeconds, (barkText ?? "").Length / instance.subtitleCharsPerSecond);
    }

    public class ActiveConversationRecord
    {
        public string conversationTitle;
        public Transform actor, conversant;
        public ConversationController conversationController;
        public bool isConversationActive => conversationController != null && conversationController.isActive;
    }

    public class CharacterInfo
    {
        public int id;
        public string Name, nameInDatabase;
        public Transform transform;
        public Sprite portrait;

        public CharacterInfo(string name, Transform transform) { Name = nameInDatabase = name; this.transform = transform; }
    }

    public class ConversationState
    {
        public Subtitle subtitle;
        public Response[] npcResponses = new Response[0], pcResponses = new Response[0];
        public bool hasAnyResponses => npcResponses.Length > 0 || pcResponses.Length > 0;
    }

    public class ConversationModel
    {
        public readonly string conversationTitle;
        public readonly CharacterInfo actorInfo, conversantInfo;
        public ConversationState FirstState { get; }

        public ConversationModel(string title, Transform actor, Transform conversant)
        {
            conversationTitle = title;
            actorInfo = actor != null ? new CharacterInfo(actor.name, actor) : null;
            conversantInfo = conversant != null ? new CharacterInfo(conversant.name, conversant) : null;
            FirstState = new ConversationState { subtitle = new Subtitle(conversantInfo, actorInfo, new FormattedText(""), "") };
        }
    }

    public class ConversationController
    {
        internal static readonly ConversationController inactive = new ConversationController(new ConversationModel(null, null, null)) { isActive = false };

        public ConversationModel conversationModel { get; }
        public ConversationState currentState { get; private set; }
        public bool isActive { get; private set; } = true;
        public CharacterInfo ActorInfo => conversationModel.actorInfo;
        public CharacterInfo ConversantInfo => conversationModel.conversantInfo;

        public ConversationController(ConversationModel model) { conversationModel = model; currentState = model.FirstState; }

        public void GotoState(ConversationState state) => currentState = state;
        public void Close() => isActive = false;
    }

    public static class DialogueTime
    {
        public static float time => Time.time;
    }

    public static class Tools
    {
        public static void SetGameObjectActive(Component component, bool value) { if (component != null) component.gameObject.SetActive(value); }
        public static void SetGameObjectActive(GameObject go, bool value) { if (go != null) go.SetActive(value); }
    }
}
