// Stand-in for ootii Messages' IMessage, Message and MessageHandler: what a listener receives.
namespace com.ootii.Messages
{
    public delegate void MessageHandler(IMessage rMessage);

    public interface IMessage
    {
        string Type { get; set; }
        object Sender { get; set; }
        string Filter { get; set; }
        object Data { get; set; }
        float Delay { get; set; }
        bool IsSent { get; set; }
        bool IsHandled { get; set; }
        void Clear();
        void Release();
    }

    public class Message : IMessage
    {
        public string Type { get; set; }
        public object Sender { get; set; }
        public string Filter { get; set; }
        public object Data { get; set; }
        public float Delay { get; set; }
        public bool IsSent { get; set; }
        public bool IsHandled { get; set; }

        public virtual void Clear()
        {
            Type = Filter = null;
            Sender = Data = null;
            Delay = 0f;
            IsSent = IsHandled = false;
        }

        /// <summary>
        /// Only clears; ootii's Release also returns it to the pool.
        /// </summary>
        public virtual void Release() => Clear();
    }
}
