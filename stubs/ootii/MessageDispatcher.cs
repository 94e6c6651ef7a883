// Stand-in for ootii Messages' MessageDispatcher: listeners by message type (and filter), immediate and delayed delivery on Unity's clock.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.ootii.Messages
{
    public static class MessageDispatcher
    {
        static readonly List<(string type, string filter, MessageHandler handler)> listeners = new List<(string, string, MessageHandler)>();
        static readonly List<(IMessage message, float due)> queued = new List<(IMessage, float)>();
        static MessageDispatcherStub driver;

        public static int ListenerCount => listeners.Count;
        public static int QueuedCount => queued.Count;

        public static void AddListener(string rMessageType, MessageHandler rHandler) => AddListener(rMessageType, "", rHandler);

        public static void AddListener(string rMessageType, string rFilter, MessageHandler rHandler)
        {
            if (rHandler == null) return;
            rFilter = rFilter ?? "";
            if (!listeners.Contains((rMessageType, rFilter, rHandler))) listeners.Add((rMessageType, rFilter, rHandler));
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler) => RemoveListener(rMessageType, "", rHandler);
        public static void RemoveListener(string rMessageType, string rFilter, MessageHandler rHandler) => listeners.Remove((rMessageType, rFilter ?? "", rHandler));

        public static void SendMessage(string rType, float rDelay = 0f) => Send(null, rType, "", null, rDelay);
        public static void SendMessage(string rType, string rFilter, float rDelay = 0f) => Send(null, rType, rFilter, null, rDelay);
        public static void SendMessage(object rSender, string rType, object rData, float rDelay = 0f) => Send(rSender, rType, "", rData, rDelay);

        public static void SendMessage(IMessage rMessage, bool rSendImmediately = false)
        {
            if (rSendImmediately || rMessage.Delay <= 0f) Deliver(rMessage);
            else Enqueue(rMessage);
        }

        static void Send(object sender, string type, string filter, object data, float delay) =>
            SendMessage(new Message { Sender = sender, Type = type, Filter = filter ?? "", Data = data, Delay = delay });

        static void Deliver(IMessage message)
        {
            message.IsSent = true;
            string filter = message.Filter ?? "";
            foreach (var l in listeners.ToArray())
                if (l.type == message.Type && (l.filter == "" || l.filter == filter) && listeners.Contains(l))
                {
                    l.handler(message);
                    message.IsHandled = true;
                }
        }

        static void Enqueue(IMessage message)
        {
            queued.Add((message, Time.time + message.Delay));
            if (driver == null)
            {
                var go = new GameObject("MessageDispatcherStub") { hideFlags = HideFlags.HideAndDontSave };
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<MessageDispatcherStub>();
            }
        }

        public static void Update()
        {
            foreach (var q in queued.OrderBy(q => q.due).ToArray())
                if (q.due <= Time.time && queued.Remove(q)) Deliver(q.message);
        }

        public static void ClearMessages() => queued.Clear();
        public static void ClearListeners() => listeners.Clear();
    }

    public class MessageDispatcherStub : MonoBehaviour
    {
        void Update() => MessageDispatcher.Update();
    }
}
