/*
 * Keeps viewer ids in first-in, first-out order, each wrapped in a TwitchViewer with an empty
 * name. Update drops entries from the front while their timestamp is below a cutoff.
 */
using System.Collections.Generic;

namespace TwitchConnect
{
    public class ViewersHistory
    {
        public Queue<TwitchViewer> queue;

        public ViewersHistory()
        {
            queue = new Queue<TwitchViewer>();
        }

        public bool Contains(int _id)
        {
            foreach (TwitchViewer viewer in queue)
            {
                if (_id == viewer.id) return true;
            }

            return false;
        }

        public void Add(int _id)
        {
            queue.Enqueue(new TwitchViewer("", _id));
        }

        public TwitchViewer Peek()
        {
            return queue.Peek();
        }

        public TwitchViewer Remove()
        {
            return queue.Dequeue();
        }

        public void Update(float deleteEntryCreatedAfter)
        {
            if (queue == null)
                queue = new Queue<TwitchViewer>();

            // The loop stops at the first entry not below the cutoff. For example, with a cutoff
            // of 10 and timestamps 5, 8, 12, 3, it removes 5 and 8 and keeps 12 and 3.
            while (queue.Count > 0)
            {
                if (queue.Peek().timestamp < deleteEntryCreatedAfter)
                {
                    queue.Dequeue();
                }
                else
                {
                    break;
                }
            }
        }
    }
}
