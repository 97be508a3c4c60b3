/*
 * Sends struct payloads to subscribers, keyed by an integer message type. Subscribe appends to a
 * per-type list. BroadcastMessage calls each listed subscriber's generic HandleMessage in
 * subscription order.
 */
namespace Pewter.Core.Messaging
{
    using System.Collections.Generic;

    public class MessageBus
    {
        private Dictionary<int, List<IMessageSubscriber>> _subscribers =
            new Dictionary<int, List<IMessageSubscriber>>();

        public void Subscribe(int messageType, IMessageSubscriber subscriber)
        {
            List<IMessageSubscriber> list;
            if (!_subscribers.TryGetValue(messageType, out list))
            {
                list = new List<IMessageSubscriber>();
                // A type's list is created on its first subscription and stays in the dictionary
                // even after it empties.
                _subscribers.Add(messageType, list);
            }

            // Duplicates are allowed, so a subscriber added twice is called twice, and each
            // Unsubscribe removes one entry.
            list.Add(subscriber);
        }

        public void Unsubscribe(int messageType, IMessageSubscriber subscriber)
        {
            List<IMessageSubscriber> list;
            if (!_subscribers.TryGetValue(messageType, out list))
            {
                return;
            }

            list.Remove(subscriber);
        }

        public void BroadcastMessage<T>(int messageType, T arg0)
            where T : struct
        {
            List<IMessageSubscriber> list;
            if (!_subscribers.TryGetValue(messageType, out list))
            {
                return;
            }

            // Iterating a copy lets handlers subscribe or unsubscribe during a broadcast; those
            // changes take effect from the next broadcast.
            foreach (IMessageSubscriber sub in list.ToArray())
            {
                sub.HandleMessage(messageType, arg0);
            }
        }

        public void BroadcastMessage(int messageType)
        {
            // The 0 makes T an int, so subscribers receive the value 0.
            BroadcastMessage(messageType, 0);
        }
    }
}
