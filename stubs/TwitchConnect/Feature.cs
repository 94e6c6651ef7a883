// Stand-in for TwitchConnect's Feature: named triggers; when one succeeds and the feature is enabled, permitted and off the viewer's cooldown, its callback gets the viewer id and the message.
using System;
using System.Collections.Generic;
using System.Linq;
using almost;
using UnityEngine;
using UnityEngine.Events;

namespace TwitchConnect
{
    [Serializable]
    public class Feature
    {
        public string name;
        public string description;
        public List<Trigger> triggers = new List<Trigger>();
        public TwitchViewerPermissions permissions;
        public bool enabled = true;
        public float userCooldown;
        public UnityEvent<int, string> callback = new UnityEvent<int, string>();

        public event OnTriggerSuccesful OnFeatureTriggered;

        readonly ViewersHistory history = new ViewersHistory();
        readonly HashSet<Trigger> hooked = new HashSet<Trigger>();
        readonly List<TwitchFeatureSet> featureSets = new List<TwitchFeatureSet>();

        public IReadOnlyList<TwitchFeatureSet> FeatureSets => featureSets;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public void AddFeatureSet(TwitchFeatureSet featureSet) { if (!featureSets.Contains(featureSet)) featureSets.Add(featureSet); }

        public string GetCommandList() => !enabled ? "" :
            string.Join(" ", triggers.OfType<Trigger_ChatCommand>().Where(t => !string.IsNullOrEmpty(t.command)).Select(t => t.CommandText));

        public bool Route(TwitchLib.Client.Models.ChatMessage chatMessage)
        {
            bool fired = false;
            foreach (var trigger in triggers.ToArray())
            {
                if (trigger == null) continue;
                if (hooked.Add(trigger)) trigger.OnTriggerSuccesful += OnTriggerSucceeded;
                fired |= trigger.Evaluate(chatMessage);
            }
            return fired;
        }

        void OnTriggerSucceeded(object sender, object payload)
        {
            var p = (TriggerPayload)payload;
            if (!enabled || (permissions != null && !permissions.IsEnabled)) return;
            if (userCooldown > 0f)
            {
                history.Update(Time.realtimeSinceStartup - userCooldown);
                if (history.Contains(p.viewer.id)) return;
                history.Add(p.viewer.id);
            }
            var twitcher = UnityEngine.Object.FindObjectOfType<Twitcher>();
            if (twitcher != null && !twitcher.IsActionAllowed(name, p.viewer.id)) return;
            callback?.Invoke(p.viewer.id, p.message);
            OnFeatureTriggered?.Invoke(this, payload);
            foreach (var set in featureSets.ToArray()) set.OnFeatureTriggered();
        }
    }
}
